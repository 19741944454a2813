/*
 * Shows the player's life count out of five and how many add-life props they hold, lets them spend
 * one prop for one life or open a purchase box, and counts down to the next life. Init refreshes
 * the labels and has to run after every change; it is re-run after a use and whenever the
 * life-changed event fires, which Start subscribes to and OnDestroy unsubscribes from. Update
 * polls the remaining seconds every frame to drive the timer.
 */
using UnityEngine;
using Framework.Event;
using Framework.Data;
public class AddLifeWidget : BaseWidget
{
	public GameObject m_CloseBtn;
	public GameObject m_UseBtn;
	public GameObject m_BuyBtn;
	public GameObject m_UseGray;
	public UILabel m_NowLife;
	public UILabel m_NowCount;
	public Transform m_BoxRoot;
	
	public UILabel m_RemainTime;
	public GameObject m_RemainTimeObj;

	void Start ()
	{
		UIEventListener.Get(m_CloseBtn).onClick = OnClose;
		UIEventListener.Get(m_UseBtn).onClick = OnUse;
		UIEventListener.Get(m_BuyBtn).onClick = OnBuy;
		
		Game.Event.RegisterEventHandler(EventDefine.BallGameLifeChanged, OnLifeChanged);
	}

    public void Init()
    {
        int curLifeCount = Game.DataPool.mLifeManager.GetLife();
        
        // Clamped so the label never shows a negative count such as -1/5.
        if (curLifeCount < 0)
        {
            curLifeCount = 0;
        }
		
		m_NowLife.text = curLifeCount+"/5";
        int count = Game.DataPool.GetPropsCountByType(BallGame.BallGamePropsType.Props_AddLife);
        m_NowCount.text = count.ToString();

        // The gray use button stands in for the live one when no props remain, so OnUse cannot be
        // clicked with a count of 0.
        m_UseGray.SetActive(count <= 0 );
        m_UseBtn.SetActive(!m_UseGray.activeSelf);
	}
	
	private void OnClose(GameObject gn)
	{
        Game.UIManager.CloseThisWidget<AddLifeWidget>(this.GetType());
	}

	/// <summary>
	/// 使用增加生命道具
	/// </summary>
	/// <param name="go"></param>
	private void OnUse(GameObject go)
	{
		// Five is the cap shown in the label; at or above it a notice is shown and no prop is
		// spent.
		if(Game.DataPool.mLifeManager.GetLife() >= 5)
		{
			Game.BoxManger.ShowNoticeBox(Game.Globalization.GetWord(LanguageIDDefine.LifeAlreadyFull));
			return;
		}
		
		Game.DataPool.UseProps(BallGame.BallGamePropsType.Props_AddLife);
		
		Game.DataPool.mLifeManager.AddLife(1);
		
		Init();
	}
	
	private void OnBuy(GameObject go)
	{
		// With enough diamonds for one add-life purchase, the quantity box opens; otherwise the
		// buy-confirm box opens for the same shop item. Either box is parented to m_BoxRoot at
		// zero offset and unit scale.
		if(Game.DataPool.DiamondCount >= DataPool.GetShopTab(BallGameDefine.ShopTabItem.Prop_AddLife).PriceDiamond)
		{
			GameObject propShop = Game.UIManager.ShowUIItem(UINames.PropShopBox);
			propShop.transform.parent = m_BoxRoot;
			propShop.transform.localPosition = Vector3.zero;
			propShop.transform.localScale = Vector3.one;
			propShop.GetComponent<PropShopBox>().Init(7);
			
		}else
		{
			GameObject buyConfirm = Game.UIManager.ShowUIItem(UINames.BuyConfirm);
			buyConfirm.transform.parent = m_BoxRoot;
			buyConfirm.transform.localPosition = Vector3.zero ;
			buyConfirm.transform.localScale = Vector3.one;
			buyConfirm.GetComponent<BuyConfirm>().Init(BallGameDefine.ShopTabItem.Prop_AddLife);
		}
	}
	
	void Update()
	{
		int remainSecond = Game.DataPool.mLifeManager.GetRemainSecond();
		if(remainSecond > 0)
		{
			// Splits the seconds into minutes and seconds, e.g. 125 gives minute 2 and second 5,
			// shown as 02:05.
			int minute = remainSecond / 60;
			int second = (remainSecond - minute * 60) % 60;
			m_RemainTime.text = string.Format("{0:D2}:{1:D2}", minute, second);
		}else if(Game.DataPool.mLifeManager.GetLife() >= 5)
		{
			m_RemainTimeObj.SetActive(false);
		}
	}

	private void OnLifeChanged(EventDefine e, object[] args)
	{
		Init();
	}
	
	void OnDestroy()
	{
		Game.Event.UnregisterEventHandler(EventDefine.BallGameLifeChanged, OnLifeChanged);
	}
}
