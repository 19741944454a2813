using UnityEngine;
using System.Collections.Generic;
using BallGame;

public class PropsNewHammer : PropsBase
{
    public PropsNewHammer(): base()
    {
    }

    public override void BeginUse()
    {
        foreach (BallObjectBase i in aimBalls)
        {
            if (i == null)
            {
                continue;
            }
            if (i is GeneralBall)
            {
                (i as GeneralBall).m_SaveEffect = EffectType.UsePropEffect;
            }
            else if (i is JellyCube)
            {
                GameObject go = BallGameManager.Instance.mFactory.GetEffect(EffectType.UsePropEffect);
                go.transform.localPosition = i.gameObject.transform.position;
            }
            i.IsSaved(SaveCauseFactor.PropsNewHammer);
        }
    }

    public override List<BallGame.BallObjectBase> GetAimBallList()
    {
        List<BallObjectBase> result = BallGameManager.Instance.DataPool.GetBlockInSceneByType<JellyCube>();
        result.AddRange(BallGameManager.Instance.DataPool.GetBlockInSceneByType<IceCube>());
        List<System.Type> temp = new List<System.Type>();
        temp.Add(typeof(CrossBall));
        temp.Add(typeof(BombBall));
        temp.Add(typeof(FireBall));
        temp.Add(typeof(ColorBall));
        result.AddRange(BallGameManager.Instance.DataPool.GetBallInSpawnExceptTypeList(temp));
        return result;
    }

    public override int GetMyTabID()
    {
        return 1;
    }

    public override BallGame.BallGamePropsType GetPropsType()
    {
        return BallGamePropsType.Props_NewHammer;
    }

    public override void PlayAnim()
    {
        GameObject go = BallGameManager.Instance.mFactory.CreatePropsAnim(BallGamePropsAnims.Game_chuizi);
        go.transform.parent = Game.GameConfig.m_AnimationRoot;
        Vector3 temp = UtilityTools.ConvertWorldPosByCamera(Game.GameConfig.m_SceneCamera, Game.GameConfig.m_UICamera, aimBalls[0].transform.position);
        go.transform.position = new Vector3(temp.x, temp.y, -10);
        go.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
    }

}
