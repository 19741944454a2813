/*
 * Tracks a level's clear goals and score for the ball game. Init reads the level's pass types from
 * the FubenCity table. InitData then turns each pass type into a watched object type with a target
 * count, and sums the targets into one total. OnObjectSaved handles every saved object: it counts
 * watched types up to their target and adds one point per counted object. It then ends the game as
 * a win once the total is met, or asks CheckNeedNextTurn to respawn ice, glass or time balls.
 * AddScore feeds CheckScore, which maps the score to stars from level thresholds and shows the
 * success box at three stars.
 */
using Framework.Event;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Framework.Data;

namespace BallGame
{
    public class BallGameTypeManager
    {
        /// <summary>
        /// Level data for the current run, set in Init and read for the level ID and respawn
        /// settings, so Init must run before OnObjectSaved or CheckScore is used.
        /// </summary>
        private BallGameData DataPool;
        /// <summary>
        /// Sum of all per-type targets built by InitData; the level is won when TotalKilled reaches
        /// it.
        /// </summary>
        private int TotalNeedKill = 0;
        private int TotalKilled = 0;
        /// <summary>
        /// Goal types for the loaded level; Init replaces it with a fresh list parsed from the
        /// table.
        /// </summary>
        public List<BallGameType> GameTypeList = new List<BallGameType>();
        /// <summary>
        /// Per watched type, how many objects of that type have been counted so far; OnObjectSaved
        /// counts only types present here.
        /// </summary>
        private Dictionary<Type, int> WatchList = new Dictionary<Type, int>();
        /// <summary>
        /// Per watched type, the target count; OnObjectSaved stops counting a type once its
        /// WatchList value reaches this.
        /// </summary>
        private Dictionary<Type, int> AimList = new Dictionary<Type, int>();

        public BallGameTypeManager()
        {
        }

        /// <summary>
        /// Score, stars, counters and both dictionaries are reset before loading, so the same
        /// manager can be reused across levels; the goal list is read before InitData because
        /// InitData iterates it.
        /// </summary>
        public void Init(BallGameData dataPool)
        {
            Score = 0;
            CurStar = 0;
            GameTypeList.Clear();
            WatchList.Clear();
            AimList.Clear();
            TotalKilled = 0;
            TotalNeedKill = 0;
            DataPool = dataPool;
            GameTypeList = GetGameTypeListByLevelID(DataPool.LevelID);
            InitData();
        }

        private void InitData()
        {
            int cityID = DataPool.LevelID;
            Tab_FubenCity fubenCity = DataTable.GetFubenCityByID(cityID);
            for (int i=0;i<GameTypeList.Count;i++)
            {
                // Each goal type registers one watched type with a target from a different table
                // column; Dictionary.Add throws if PassType lists the same goal type twice, since
                // that key would be added again.
                switch (GameTypeList[i])
                {
                    case BallGameType.KillNBalls:
                        WatchList.Add(typeof(GeneralBall), 0);
                        AimList.Add(typeof(GeneralBall), fubenCity.Param);
                        TotalNeedKill += fubenCity.Param;
                        break;
                    case BallGameType.KillAllIceCube:
                        WatchList.Add(typeof(IceCube),0);
                        // The ice cube target is the number of '|'-separated entries in IceTye
                        // rather than a numeric column, e.g. "a|b|c" gives 3; jelly below works
                        // the same way on JellyTye.
                        int allIceCubeCount = fubenCity.IceTye.Split('|').Length;
                        AimList.Add(typeof(IceCube), allIceCubeCount);
                        TotalNeedKill += allIceCubeCount;
                        break;
                    case BallGameType.KillAllJelly:
                        WatchList.Add(typeof(JellyCube), 0);
                        int allJellyCount = fubenCity.JellyTye.Split('|').Length;
                        AimList.Add(typeof(JellyCube), allJellyCount);
                        TotalNeedKill += allJellyCount;
                        break;
                    case BallGameType.KillNIceBall:
                        WatchList.Add(typeof(IceBall), 0);
                        AimList.Add(typeof(IceBall), fubenCity.IceballNum);
                        TotalNeedKill += fubenCity.IceballNum;
                        break;
                    case BallGameType.KillAllGlassBall:
                        WatchList.Add(typeof(GlassBall), 0);
                        AimList.Add(typeof(GlassBall), fubenCity.GlassballNum);
                        TotalNeedKill += fubenCity.GlassballNum;
                        break;
                    case BallGameType.KillAllTimeBall:
                        WatchList.Add(typeof(TimeBall), 0);
                        // Time ball goals take their target from the BombNum column.
                        AimList.Add(typeof(TimeBall), fubenCity.BombNum);
                        TotalNeedKill += fubenCity.BombNum;
                        break;
                    default:
                        break;
                }
                
            }
        }

        public int GetTotalNeedKill()
        {
            return TotalNeedKill;
        }

        public int GetTotalKilled()
        {
            return TotalKilled;
        }

        /// <summary>
        /// Called for each saved object. Types with no goal are ignored, and so are saves made
        /// while isBeAutoSave is set on the game manager. A type already at its target is not
        /// counted further, so extra clears of that type add nothing.
        /// </summary>
        public void OnObjectSaved(Type type)
        {
            if (!WatchList.ContainsKey(type) || BallGameManager.Instance.isBeAutoSave)
                return;

            if (WatchList[type] >= AimList[type])
                return;

            WatchList[type]++;
            TotalKilled += 1;

            // Each counted object is worth exactly one point here, and this call also runs the
            // star check.
            AddScore(1);

            // Example: goals of 20 general balls and 5 ice balls give TotalNeedKill 25; the 25th
            // counted object adds one life, records the level finish and quits with GameWin.
            if (TotalKilled >= TotalNeedKill)
            {
                Game.Log("GameWin Add Life");
                Game.DataPool.mLifeManager.AddLife(1);
                //Record level finish
                AnalyticsManager.Instance.RecordLevelFinish(DataPool.LevelID.ToString());
                BallGameManager.Instance.GameQuitWithStatus(BallGameStatus.GameWin);
            }
            else
            {
                // More goal balls are considered only while the level is not yet won.
                CheckNeedNextTurn(type);
            }
        }

        /// <summary>
        /// Respawns a batch of ice, glass or time balls when that type's target is not met and at
        /// most one of that type is left in the spawn; other types do nothing. The batch size is
        /// the type's initial count, clamped to what is still needed. Example: InitIceBallCount 3,
        /// target 10 and 8 counted give 3 + 8 = 11 &gt; 10, so only 2 are spawned.
        /// </summary>
        private void CheckNeedNextTurn(Type type)
        {
            if (type == typeof(IceBall))
            {
                if (WatchList[type] < AimList[type] && DataPool.GetBallInSpawnByType<IceBall>(type).Count <= 1)
                {
                    int totalCount = DataPool.InitIceBallCount;
                    if ((totalCount + WatchList[type]) > AimList[type])
                    {
                        totalCount = (AimList[type] - WatchList[type]);
                    }
                    // Init values are fetched starting at index WatchList[type], continuing from
                    // the number already counted, for totalCount entries; the glass batch below is
                    // spawned with no init values.
                    object[] initValueArray = new object[]{DataPool.GetBallTypeByIndexRange(BallType.IceBall, WatchList[type],totalCount)};
                    BallGameManager.Instance.mBallGameSceneManager.Spawn.SpawnBallsByType(BallType.IceBall,
                        totalCount, initValueArray);
                }
            }
            else if (type == typeof(GlassBall))
            {
                if (WatchList[type] < AimList[type] && DataPool.GetBallInSpawnByType<GlassBall>(type).Count <= 1)
                {
                    int totalCount = DataPool.InitGlassBallCount;
                    if ((totalCount + WatchList[type]) > AimList[type])
                    {
                        totalCount = (AimList[type] - WatchList[type]);
                    }
                    BallGameManager.Instance.mBallGameSceneManager.Spawn.SpawnBallsByType(BallType.Glass,
                        totalCount, null);
                }
            }
            else if (type == typeof(TimeBall))
            {
                if (WatchList[type] < AimList[type] && DataPool.GetBallInSpawnByType<TimeBall>(type).Count <= 1)
                {
                    int totalCount = DataPool.InitTimeBallCount;
                    if ((totalCount + WatchList[type]) > AimList[type])
                    {
                        totalCount = (AimList[type] - WatchList[type]);
                    }
                    object[] initValueArray = new object[] { DataPool.GetBallTypeByIndexRange(BallType.TimeBall, WatchList[type], totalCount) };
                    BallGameManager.Instance.mBallGameSceneManager.Spawn.SpawnBallsByType(BallType.TimeBall,
                        totalCount, initValueArray);
                }
            }
        
        }

        /// <summary>
        /// Only Init and AddScore change the score, and AddScore adds only positive amounts, so the
        /// score never drops during a level.
        /// </summary>
        public int Score { get; private set; }

        /// <summary>
        /// Zero or negative amounts are rejected with an error log and false; otherwise the score
        /// grows, BallGameScoreChanged fires and stars are rechecked.
        /// </summary>
        public bool AddScore(int score)
        {
            if (score <= 0)
            {
                Game.LogError("Ball Game Add Score <= 0");
                return false;
            }

            Score += score;
            Game.Event.Fire(EventDefine.BallGameScoreChanged);
            CheckScore();
            return true;
        }

        /// <summary>
        /// Star count from 0 to 3 as last computed by CheckScore; Init resets it to 0.
        /// </summary>
        public int CurStar { get; private set; }

        /// <summary>
        /// Once three stars are reached, the threshold check and success box are skipped, so the
        /// box opens at most once per Init. Later calls only refresh the score label on the first
        /// child under the win view's result root, and only if that label is active.
        /// </summary>
        public void CheckScore()
        {
            if (CurStar >= 3)
            {//Already 3 star
                if (BallGameManager.Instance.mBallWin.m_ResultRoot.transform.childCount > 0)
                {
                    GameObject obj = BallGameManager.Instance.mBallWin.m_ResultRoot.transform.GetChild(0).gameObject;
                    UILabel score = obj.GetComponent<ClearingWidget>().m_Score;
                    if (score.gameObject.activeInHierarchy)
                    {
                        score.text = Score.ToString();
                    }
                }
                return;
            }

            // Thresholds at indexes 0, 1 and 2 are for one, two and three stars and are checked
            // from the highest down, so the list needs at least three entries. Example: thresholds
            // 10, 20, 30 with Score 25 give 2 stars; Score 5 gives 0.
            List<int> scoreList = Framework.Data.DataPool.GetLevelThreeStarScore(DataPool.LevelID);
            int curStar = 0;
            if (Score >= scoreList[2])//3 star
            {
                curStar = 3;
            }
            else if (Score >= scoreList[1])//2 star
            {
                curStar = 2;
            }
            else if (Score >= scoreList[0])//1 star
            {
                curStar = 1;
            }

            CurStar = curStar;

            // Three stars show the success box with a GameWin result built from the current score,
            // without waiting for the remaining goals.
            if (curStar == 3)//Get Three Star, Game Win
            {
                //switch to game success page
                BallGameResult result = new BallGameResult();
                result.CityId = BallGameManager.Instance.DataPool.LevelID;
                result.GameStatus = BallGameStatus.GameWin;
                result.Score = Score;
                result.StarCount = 3;
                BallGameManager.Instance.mBallGameSceneManager.ShowGameSuccessBox(result);
            }
        }

        /// <summary>
        /// True for any type that InitData registered for the current level's goals.
        /// </summary>
        public bool IsWatched(Type types)
        {
            if (WatchList.ContainsKey(types))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parses the level's '|'-separated PassType integers into goal types, in order; int.Parse
        /// throws on any entry that is not an integer. It is static and reads the table directly,
        /// so it needs no initialized manager.
        /// </summary>
        public static List<BallGameType> GetGameTypeListByLevelID(int levelID)
        {
            List<BallGameType> list = new List<BallGameType>();
            string[] passTypes = Framework.Data.DataTable.GetFubenCityByID(levelID).PassType.Split('|');
            for (int i = 0; i < passTypes.Length; i++)
            {
                list.Add((BallGameType)(int.Parse(passTypes[i])));
                Game.Log("Game Type : " + ((BallGameType)(int.Parse(passTypes[i]))).ToString());
            }
            return list;
        }

        /// <summary>
        /// Chooses the localized goal text from the number and mix of goal types. Three or more
        /// types always yield the same combined text. Two types match only the ice ball/ice cube,
        /// ice ball/jelly and jelly/ice cube pairs. A single type maps directly, with KillNBalls
        /// formatting the level's Param into its text. Any other case, including an empty list,
        /// returns string.Empty.
        /// </summary>
        public static string GetTypeIntroText( int levelId,List<BallGameType> gameTypeList)
        {
            if (gameTypeList.Count >= 3)
            {
                return Game.Globalization.GetWord(LanguageIDDefine.Aim_IceCube_Jelly_IceBall);
            }
            else if (gameTypeList.Count == 2)
            {
                if (gameTypeList.Contains(BallGameType.KillNIceBall)
                    && gameTypeList.Contains(BallGameType.KillAllIceCube))
                {
                    return Game.Globalization.GetWord(LanguageIDDefine.Aim_IceCube_IceBall);
                }
                else if (gameTypeList.Contains(BallGameType.KillNIceBall)
                    && gameTypeList.Contains(BallGameType.KillAllJelly))
                {
                    return Game.Globalization.GetWord(LanguageIDDefine.Aim_Jelly_IceBall);
                }
                else if (gameTypeList.Contains(BallGameType.KillAllJelly)
                    && gameTypeList.Contains(BallGameType.KillAllIceCube))
                {
                    return Game.Globalization.GetWord(LanguageIDDefine.Aim_IceCube_Jelly);
                }
            }
            else if (gameTypeList.Count == 1)
            {
                if (gameTypeList.Contains(BallGameType.KillNBalls))
                {
                    return string.Format(Game.Globalization.GetWord(LanguageIDDefine.Aim_Ball), DataTable.GetFubenCityByID(levelId).Param);
                }
                else if (gameTypeList.Contains(BallGameType.KillAllIceCube))
                {
                    return Game.Globalization.GetWord(LanguageIDDefine.Aim_IceCube);
                }
                else if (gameTypeList.Contains(BallGameType.KillAllJelly))
                {
                    return Game.Globalization.GetWord(LanguageIDDefine.Aim_Jelly);
                }
                else if (gameTypeList.Contains(BallGameType.KillNIceBall))
                {
                    return Game.Globalization.GetWord(LanguageIDDefine.Aim_IceBall);
                }
                else if (gameTypeList.Contains(BallGameType.KillAllGlassBall))
                {
                    return Game.Globalization.GetWord(LanguageIDDefine.Aim_Glass);
                }
                else if (gameTypeList.Contains(BallGameType.KillAllTimeBall))
                {
                    return Game.Globalization.GetWord(LanguageIDDefine.Aim_TimeBall);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Goals still outstanding across all types, taken from the two running totals.
        /// </summary>
        public int GetRemainToKill()
        {
            return (GetTotalNeedKill() - GetTotalKilled());
        }
    }
}
