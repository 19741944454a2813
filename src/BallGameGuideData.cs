/*
 * Parses one level's guide data from its table row and answers per-step queries. Init must run
 * before any getter and rebuilds all state. Destroy clears that state, after which the list-based
 * getters throw until Init runs again.
 */
using Framework.Data;
using System.Collections.Generic;

public class BallGameGuideData
{
    private List<int> GuideInforTabID;
    private int GuideColorIndex = -1;
    public Dictionary<int, List<int>> GuideStepBalls;

    public BallGameGuideData()
    {
    }

    public void Init(int levelID)
    {
        Tab_FubenCity level = DataTable.GetFubenCityByID(levelID);
        // BallNewplayer holds a color index followed by '-' separated steps, each a '|' list:
        // "2-3|4-5" gives color 2, step 1 balls [3, 4] and step 2 balls [5]. int.Parse throws on
        // any part that is not a number.
        string[] ballParts = level.BallNewplayer.Split('-');
        string[] guideIDs = level.GuideInfo.Split('|');

        GuideColorIndex = int.Parse(ballParts[0]);
        GuideStepBalls = new Dictionary<int, List<int>>();
        GuideInforTabID = new List<int>();
        for (int i = 1; i < ballParts.Length; i++)
        {
            string[] data = ballParts[i].Split('|');
            List<int> balls = new List<int>();
            for (int j = 0; j < data.Length; j++)
            {
                balls.Add(int.Parse(data[j]));
            }

            GuideStepBalls.Add(i, balls);
        }

        for(int i = 0; i < guideIDs.Length; i++)
        {
            GuideInforTabID.Add(int.Parse(guideIDs[i]));
        }
    }

    public int GetGuideBallCount(int step)
    {
        if (GuideStepBalls.ContainsKey(step))
        {
            return GuideStepBalls[step].Count;
        }

        return 0;
    }

    public int GetGuideInforTabIDByStep(int step)
    {
        // Steps are 1-based, so step must be 1 or more: with three ids, step 3 returns the third
        // and step 4 returns -1.
        if(GuideInforTabID.Count < step)
        {
            return -1;
        }

        return GuideInforTabID[step - 1];
    }

    public List<int> GetGuideBallsByStep(int step)
    {
        // Returns the stored list itself, so any changes the caller makes alter the guide data.
        if (GuideStepBalls.ContainsKey(step))
        {
            return GuideStepBalls[step];
        }

        return new List<int>();
    }

    public int GetBallColorIndex()
    {
        return GuideColorIndex;
    }
    
    public int GetGuideBoxCount()
    {
        return GuideInforTabID.Count;
    }

    public void Destroy()
    {
        GuideColorIndex = -1;
        GuideStepBalls = null;
        GuideInforTabID = null;
    }
}
