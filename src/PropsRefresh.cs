/*
 * Auto-used prop that gives each spawned GeneralBall a random color. AutoUse fetches the targets
 * and runs BeforeUse, which leads to PlayAnim. PlayAnim creates a refresh effect under the scene's
 * effect root and gives CoroutineTools its duration along with OnPlayAnimFinished, which destroys
 * the effect and fires the props-used event. BeginUse plays the refresh sound, recolors each
 * target and reports the animation finished.
 */
using UnityEngine;
using System.Collections.Generic;
using BallGame;

public class PropsRefresh : PropsBase
{
    public PropsRefresh()
    {

    }

    public override void BeginUse()
    {
        Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Props_Refresh);
        for (int i = 0; i < aimBalls.Count; ++i) //出场的彩球会全部被换颜色，随机刷新
        {
            if(aimBalls[i] == null || aimBalls[i].gameObject == null)
            {
                continue;
            }
            // Random.Range with int bounds excludes the maximum, so colors 1 to 5 are drawn and 0
            // is never picked. A ball may keep its old color by chance.
            BallGameManager.Instance.mFactory.ChangeGeneralBallColor(aimBalls[i].gameObject, (ObjectColor)Random.Range(1, 6));
        }
        BallGameManager.Instance.mPropsManager.AnimPlayFinished();
    }

    public override List<BallGame.BallObjectBase> GetAimBallList()
    {
        return BallGameManager.Instance.DataPool.GetBallInSpawnByType<BallObjectBase>(typeof(BallGame.GeneralBall));
    }

    public override int GetMyTabID()
    {
        return 1;
    }

    public override BallGame.BallGamePropsType GetPropsType()
    {
        return BallGamePropsType.Props_Refresh;
    }

    public override void PlayAnim()
    {
        GameObject go = BallGameManager.Instance.mFactory.CreateEffect(EffectType.RefreshPropEffect);
        go.transform.parent = BallGameManager.Instance.mBallGameSceneManager.EffectRoot;
        CoroutineTools tool = go.AddComponent<CoroutineTools>();
        tool.Init(OnPlayAnimFinished, UtilityTools.GetEffectDuaration(go), go);
    }

    void OnPlayAnimFinished(UnityEngine.Object arg1)
    {
        GameObject go = arg1 as GameObject;
        MonoBehaviour.DestroyImmediate(go);
        Game.Event.Fire(Framework.Event.EventDefine.BallGameOnPropsUsed);
    }

    public override bool IsAutoUse()
    {
        return true;
    }

    public override void AutoUse()
    {
        aimBalls = GetAimBallList();
        BeforeUse();
    }
}
