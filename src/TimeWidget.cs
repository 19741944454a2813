/*
 * Counts down to the next life each frame and offers to buy a life for a fixed diamond cost. The
 * widget closes itself once the countdown reaches zero or after a successful buy.
 */
using UnityEngine;

public class TimeWidget : BaseWidget
{
    public GameObject m_CloseBtn;
    public UILabel m_RemainTime;
    public GameObject m_GainMoreLife;

	// Use this for initialization
	void Start () {
        UIEventListener.Get(m_CloseBtn).onClick = OnClose;
        UIEventListener.Get(m_GainMoreLife).onClick = OnBuyLife;
	}

    void Update()
    {
        // Polled each frame, so the label always tracks the life manager's current value.
        int ret = Game.DataPool.mLifeManager.GetRemainSecond();
        if (ret > 0)
        {
            int minute = ret / 60;
            // With 125 seconds, minute is 2 and second is 5, which shows "02:05". Minutes are not
            // capped, so 3700 gives "61:40".
            int second = (ret - minute * 60) % 60;
            m_RemainTime.text = string.Format("{0:D2}:{1:D2}", minute, second);
        }
        else
        {
            OnClose(null);
        }
    }

    void OnClose(GameObject go)
    {
        Game.UIManager.CloseWidget();
    }

    void OnBuyLife(GameObject Go)
    {
        if (Game.DataPool.DiamondCount < BallGameDefine.PreLifeDiamondValue)
        {
            Game.BoxManger.ShowNoticeBox(Game.Globalization.GetWord(LanguageIDDefine.NoEnoughGem));
            return;
        }

        // The cost is deducted before the life is added, and only when the count covers the full
        // price.
        Game.DataPool.DiamondCount -= BallGameDefine.PreLifeDiamondValue;
        Game.DataPool.mLifeManager.AddLife(1);
        OnClose(null);
    }
}
