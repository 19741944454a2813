/*
 * Hammer prop that acts on a mixed set of targets. GetAimBallList gathers jelly cubes and ice
 * cubes in the scene, then adds spawned balls except cross, bomb, fire and color balls. BeginUse
 * calls IsSaved with the new-hammer cause on each non-null target. Before that call, general balls
 * get a use-prop save effect and jelly cubes get a pooled effect at their position. PlayAnim shows
 * the hammer animation over the first target.
 */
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
        foreach (BallObjectBase ball in aimBalls)
        {
            if (ball == null)
            {
                continue;
            }
            // The save effect is set before IsSaved so it is already in place when the ball is
            // handled.
            if (ball is GeneralBall)
            {
                (ball as GeneralBall).m_SaveEffect = EffectType.UsePropEffect;
            }
            else if (ball is JellyCube)
            {
                GameObject go = BallGameManager.Instance.mFactory.GetEffect(EffectType.UsePropEffect);
                go.transform.localPosition = ball.gameObject.transform.position;
            }
            ball.IsSaved(SaveCauseFactor.PropsNewHammer);
        }
    }

    public override List<BallGame.BallObjectBase> GetAimBallList()
    {
        List<BallObjectBase> result = BallGameManager.Instance.DataPool.GetBlockInSceneByType<JellyCube>();
        result.AddRange(BallGameManager.Instance.DataPool.GetBlockInSceneByType<IceCube>());
        List<System.Type> exceptTypes = new List<System.Type>();
        exceptTypes.Add(typeof(CrossBall));
        exceptTypes.Add(typeof(BombBall));
        exceptTypes.Add(typeof(FireBall));
        exceptTypes.Add(typeof(ColorBall));
        result.AddRange(BallGameManager.Instance.DataPool.GetBallInSpawnExceptTypeList(exceptTypes));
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
        // The target's world position is mapped from the scene camera to the UI camera, because
        // the animation is parented under the configured animation root.
        Vector3 temp = UtilityTools.ConvertWorldPosByCamera(Game.GameConfig.m_SceneCamera, Game.GameConfig.m_UICamera, aimBalls[0].transform.position);
        go.transform.position = new Vector3(temp.x, temp.y, -10);
        go.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
    }

}
