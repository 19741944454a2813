/*
 * Runs a countdown ball that, after Init, listens for the BallGameTimesUpdated event and takes one
 * from its counter on each event, redrawing the label sprite and switching the clock animation
 * once the count reaches 5. At zero it hides its label, which also makes later events return
 * early, and quits the game with TimeBallFailure. Each decrement that leaves the count above zero
 * also updates a capped PlayerPrefs counter. OnDestroy unregisters the handler that Init
 * registers.
 */
using UnityEngine;
using BallGame;
using Framework.Event;

/// <summary>
/// 时间墙--需要每次游戏结束时减一
/// 当这个小球为零时失败
/// </summary>
public class TimeBall : BallBase
{
    int m_Times;

    public TimeBall()
    {
    }

    public void Init(int times, ObjectColor color)
    {
        // The base Init runs first, so the type and label set below are applied on top of what it
        // sets up.
        Init(color);
        m_Times = times;
        m_BallType = BallType.TimeBall;
        m_Struct.m_Label.SetActive(true);
        UtilityTools.SetBallGameSpriteRender(m_Struct.m_Label, "Time_" + m_Times.ToString());

        AddClockAnim(m_Times);
        Game.Event.RegisterEventHandler(EventDefine.BallGameTimesUpdated,OnTimeUpdate);
    }

    void AddClockAnim(int times)
    {
        // This loop ends only once RecycleAnim takes child 0 off m_HumanRoot, which leaves exactly
        // one clock animation.
        while (m_Struct.m_HumanRoot.childCount > 0)
        {
            BallGameManager.Instance.AnimationRecycle.RecycleAnim(m_Struct.m_HumanRoot.GetChild(0).gameObject);
        }
        GameObject anim = BallGameManager.Instance.mFactory.GetHumanAnimator("shizhong");
        anim.transform.parent = m_Struct.m_HumanRoot;
        anim.transform.localPosition = Vector3.zero;
        anim.transform.localScale = Vector3.one;
        // Counts of 5 or less play state "2", so Init with 3 plays it at once.
        if (times <= 5)
        {
            anim.GetComponentInChildren<Animator>().Play("2");
        }
        else
        {
            anim.GetComponentInChildren<Animator>().Play("1");
        }
    }

    public BallType GetBallType()
    {
        return BallType.TimeBall;
    }

    public int GetRemainTimes()
    {
        return m_Times;
    }

    protected override void SaveSelf()
    {
        BallGameManager.Instance.DataPool.OnTimeBallSaved();
    }

    protected override void SaveImpact()
    {
        GameObject effect = BallGameManager.Instance.mFactory.GetEffect(m_SaveEffect, null);
        effect.transform.localPosition = this.gameObject.transform.position;
        // The effect is placed at the ball's world position, then moved one unit along negative z.
        effect.transform.position -= Vector3.forward;
        DestroySelf();
    }

    public override void IsSelected()
    {
        if (Selected)
        {
            BallGameManager.Instance.DataPool.HasSpecialBallSelected = true;
            BallGameManager.Instance.DataPool.AddBallToSelectedList(this);
        }
        else
        {
            BallGameManager.Instance.DataPool.RemoveBallFromSelectedList(this);
        }
    }

    public void OnTimeUpdate(EventDefine ed, object[] args)
    {
        if (!m_Struct.m_Label.GetComponent<SpriteRenderer>().enabled)
            return;
        // At 6 the animation switches ahead of the decrement, so it shows state "2" as the count
        // becomes 5.
        if (m_Times == 6)
        {
            AddClockAnim(5);
        }
        m_Times--;
        if (m_Times <= 0)
        {
            m_Struct.m_Label.GetComponent<SpriteRenderer>().enabled = false;
            BallGameManager.Instance.GameQuitWithStatus(BallGameStatus.TimeBallFailure);
            return;
        }

        // The key is "TimeBall_Remain". It starts at 0 on the first decrement that leaves the
        // count above zero, then rises by one per decrement up to 5.
        if (!PlayerPrefs.HasKey(GetBallType().ToString() + "_Remain"))
        {
            PlayerPrefs.SetInt(GetBallType().ToString() + "_Remain", 0);
        }
        else if (PlayerPrefs.GetInt(GetBallType().ToString() + "_Remain") < 5)
        {
            PlayerPrefs.SetInt(GetBallType().ToString() + "_Remain", PlayerPrefs.GetInt(GetBallType().ToString() + "_Remain") + 1);
        }

        UtilityTools.SetBallGameSpriteRender(m_Struct.m_Label, "Time_" + m_Times.ToString());
    }

    public void OnDestroy()
    {
        Game.Event.UnregisterEventHandler(EventDefine.BallGameTimesUpdated, OnTimeUpdate);
    }
}
