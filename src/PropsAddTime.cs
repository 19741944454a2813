/*
 * Auto-used prop that adds extra times. AutoUse sets an empty target list and runs BeforeUse,
 * which leads to PlayAnim. PlayAnim hides the guide mask, places an add-time effect on the times
 * display, and gives a CoroutineTools the effect's duration along with OnPlayAnimFinished, which
 * destroys the effect and fires the props-used event. BeginUse plays its sound, buys
 * BuyExtraTimesCount extra times and reports the animation finished.
 */
using UnityEngine;
using System.Collections.Generic;
using BallGame;

public class PropsAddTime : PropsBase
{
    public PropsAddTime()
    {

    }

    public override void BeginUse()
    {
        Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Props_AddTime);
        BallGame.BallGameManager.Instance.DataPool.BuyExtraTimes(BallGameDefine.BuyExtraTimesCount);
        BallGame.BallGameManager.Instance.mPropsManager.AnimPlayFinished();
    }

    public override List<BallObjectBase> GetAimBallList()
    {
        return new List<BallObjectBase>();
    }

    public override int GetMyTabID()
    {
        return 1;
    }

    public override BallGamePropsType GetPropsType()
    {
        return BallGamePropsType.Props_AddTimes;
    }

    public override void PlayAnim()
    {
        BallGameManager.Instance.mBallGameSceneManager.GuideBgMask.SetActive(false);
        GameObject effect = BallGameManager.Instance.mFactory.CreateEffect(EffectType.AddTimePropEffect);
        // The times object is activated so the effect is visible even if the display was hidden;
        // the effect then takes the display's world position and unit scale.
        effect.transform.parent = BallGameManager.Instance.mBallWin.m_TimesObj.transform;
        BallGameManager.Instance.mBallWin.m_TimesObj.SetActive(true);
        effect.transform.position = BallGameManager.Instance.mBallWin.m_Times.transform.position;
        effect.transform.localScale = Vector3.one;
        CoroutineTools tool = effect.AddComponent<CoroutineTools>();
        tool.Init(OnPlayAnimFinished, UtilityTools.GetEffectDuaration(effect), effect);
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
        aimBalls = new List<BallObjectBase>();
        BeforeUse();
    }
}
