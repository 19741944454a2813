/*
 * Shows a popup for buying one prop with diamonds. Init fills the icon, name, description and
 * price from the item table and price data, and Start wires the close and buy buttons. Buying
 * checks the diamond count against the shown price, deducts it, adds one prop, records the
 * purchase for analytics, then runs the optional callback and closes. The charged amount is read
 * back from the price label, so Init must run before a buy.
 */
using System;
using Framework.Data;
using UnityEngine;

public class PropWidget : BaseWidget
{
#region Delegate
    public delegate void BuyPropsCallBack(BallGame.BallGamePropsType propID);
#endregion

#region Data Field
    private BallGame.BallGamePropsType m_PropsType;
    private BuyPropsCallBack m_BuyPropsCallBack;
#endregion

    public GameObject m_BuyProp;
    public UILabel m_Price;
    public GameObject m_Close;
    public UILabel m_Names;
    public UILabel m_Intro;
    public UISprite m_Icon;

    void Start()
    {
        UIEventListener.Get(m_Close).onClick = OnClose;
        UIEventListener.Get(m_BuyProp).onClick = OnBuy;
    }

    public void Init(BallGame.BallGamePropsType propsType, BuyPropsCallBack callBack = null)
    {
        // For the refresh prop, the buy button's UIPlaySoundEx component is destroyed at once,
        // before any click reaches it.
        if (propsType == BallGame.BallGamePropsType.Props_Refresh)
        {
            DestroyImmediate(m_BuyProp.GetComponent<UIPlaySoundEx>());
        }

        m_PropsType = propsType;
        // A null callback keeps any callback set by an earlier Init instead of clearing it.
        if (callBack != null)
            m_BuyPropsCallBack = callBack;

        Framework.Data.Tab_Item itemConfig = Framework.Data.DataTable.GetItemByID((int) propsType);
        m_Icon.spriteName = itemConfig.Icon;
        m_Names.text = Game.Globalization.GetWord(itemConfig.Name);
        m_Intro.text = Game.Globalization.GetWord(itemConfig.Describe);
        m_Price.text = Framework.Data.DataPool.GetDiamondPriceOfProps(propsType).ToString();
    }

    void OnClose(GameObject go)
    {
        // Clearing here stops a later Init that passes no callback from reusing this one.
        m_BuyPropsCallBack = null;
        Game.UIManager.CloseWidget();
    }

    // Buy props in pop up extension panel
    void OnBuy(GameObject go)
    {
        // The price is parsed from the label text, so a label of "30" with 20 diamonds shows the
        // notice and changes nothing.
        if (Game.DataPool.DiamondCount < int.Parse(m_Price.text))
        {
            Game.BoxManger.ShowNoticeBox(Game.Globalization.GetWord(LanguageIDDefine.NoEnoughGem));
            return;
        }

        Game.DataPool.DiamondCount -= int.Parse(m_Price.text);
        Game.DataPool.IncreaseProps(m_PropsType, 1);

        // Any prop that is neither bomb nor color, refresh included, is recorded as a cross prop.
        AnalyticsTool.PropsType t = AnalyticsTool.PropsType.Cross_Props;
        if (m_PropsType == BallGame.BallGamePropsType.Props_Bomb)
        {
            t = AnalyticsTool.PropsType.Bomb_Props;
        }
        else if (m_PropsType == BallGame.BallGamePropsType.Props_Color)
        {
            t = AnalyticsTool.PropsType.Color_Props;
        }
        else
        {
            t = AnalyticsTool.PropsType.Cross_Props;
        }
        AnalyticsManager.Instance.RecordBuy(t, 0, AnalyticsTool.Financial.Gem, 1, int.Parse(m_Price.text));
        
        if (m_BuyPropsCallBack != null)
            m_BuyPropsCallBack(m_PropsType);

        // Closing after the callback also clears it, so it fires at most once per buy.
        OnClose(null);
    }
}
