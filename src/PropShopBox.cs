/*
 * A purchase box for a prop bought with diamonds. Init fills in the title, icon and description
 * and picks a starting quantity; the add and subtract buttons step that quantity within 1 to 10,
 * and buying spends the cost shown. The quantity and cost live only in their two labels, which
 * OnChangeBuyCount and OnBuy parse back, so InitBuyShow must keep both labels in step. When the
 * player lacks diamonds it offers to open the gem shop, and when it is destroyed as the last
 * widget under the widget root, the shared backdrop is hidden.
 */
using UnityEngine;
using Framework.Data;
public class PropShopBox : MonoBehaviour 
{
	public GameObject m_CloseBtn;
	public GameObject m_AddBtn;
	public GameObject m_AddBtnGray;
	public GameObject m_SubBtn;
	public GameObject m_SubBtnGray;
	public GameObject m_BuyBtn;
	public UILabel  m_BuyCount;
	public UILabel  m_CostCount;
	public UILabel m_Title;
	public UILabel m_Describe;
	public UISprite m_Icon;
	
	public enum BuyType
	{
		Useless_BuyTimes = (int)BallGameDefine.ShopTabItem.Prop_AddTime,
	}

	private int m_ItemTabID;
	void Start ()
	{
		UIEventListener.Get(m_CloseBtn).onClick = OnCloseBtnClick;
		UIEventListener.Get(m_SubBtn).onClick = OnChangeBuyCount;
		UIEventListener.Get(m_AddBtn).onClick = OnChangeBuyCount;
		UIEventListener.Get(m_BuyBtn).onClick = OnBuy;
	}
	
	/// <summary>
	/// The enum value equals the shop item id, so this overload only forwards it as an int.
	/// </summary>
	public void Init(BuyType type)
	{
		Init((int)type);
	}

	public void Init(int itemTabId)
	{
		m_ItemTabID = itemTabId;
		Tab_Item itemData = DataTable.GetItemByID(m_ItemTabID);
		Tab_Shop shopdata = DataPool.GetShopTab((BallGameDefine.ShopTabItem)m_ItemTabID);
		m_Icon.spriteName = itemData.Icon;
		m_Title.text = Game.Globalization.GetWord(itemData.Name);
		m_Describe.text = Game.Globalization.GetWord(itemData.Describe);
		// Starts at as many as the player can afford, clamped to 1..10; e.g. 35 diamonds at a
		// price of 10 gives 3, and when none is affordable it still shows 1.
		int buyCount = Game.DataPool.DiamondCount/shopdata.PriceDiamond;
		if(buyCount > 10)
		{
			buyCount = 10;
		}
		else if(buyCount <= 0)
		{
			buyCount = 1;
		}
		InitBuyShow(buyCount);
	}

	private void InitBuyShow(int buyCount)
	{
		m_BuyCount.text = buyCount.ToString();
		m_CostCount.text =(DataPool.GetShopTab((BallGameDefine.ShopTabItem)m_ItemTabID).PriceDiamond*buyCount).ToString();
				
		// Both buttons are shown first, then add is hidden at 10 and subtract at 1 or below, so
		// the buttons cannot move the count outside that range.
		m_AddBtn.SetActive(true);
		m_SubBtn.SetActive(true);
		if(buyCount >= 10)
		{
			m_AddBtn.SetActive(false);
		}else if(buyCount <= 1)
		{
			m_SubBtn.SetActive(false);
		}
	}
	
	private void OnChangeBuyCount(GameObject go)
	{
		int curCount = int.Parse(m_BuyCount.text);
		if(go == m_AddBtn)
		{
			InitBuyShow(curCount+1);
		}else if(go == m_SubBtn)
		{
			InitBuyShow(curCount-1);
		}
	}
	
	private void OnBuy(GameObject go)
	{	
		// The cost is read back from the label rather than recomputed from the price.
		int cost = int.Parse(m_CostCount.text);
		if(Game.DataPool.DiamondCount >= cost)
		{
			// Props are granted by the count label and diamonds are deducted, then the
			// life-changed event fires so listeners such as AddLifeWidget refresh their counts.
			Game.DataPool.IncreaseProps((BallGame.BallGamePropsType)m_ItemTabID, int.Parse(m_BuyCount.text));
			Game.DataPool.DiamondCount -= cost;
			
			Game.Event.Fire(Framework.Event.EventDefine.BallGameLifeChanged);
			
			GameObject go1 = Game.UIManager.ShowUIItem(UINames.GainShow);
			// The gain display gets the count back as cost divided by unit price, e.g. 30 / 10 =
			// 3.
			go1.GetComponent<GainShow>().Init(Framework.Data.DataTable.GetItemByID(m_ItemTabID).Icon,
				cost/Framework.Data.DataPool.GetShopTab((BallGameDefine.ShopTabItem)m_ItemTabID).PriceDiamond);
		
			go1.transform.parent = Game.GameConfig.m_WidgetRoot;
			go1.transform.localPosition = Vector3.zero;
			go1.transform.localScale = Vector3.one;
			
			Destroy(gameObject);
		}else
		{
			Game.BoxManger.ShowPayBox(Game.Globalization.GetWord(LanguageIDDefine.NoEnoughGem)
				, ConfirmBuy, CancelBuy);
		}
	}
	
	private void ConfirmBuy()
	{
		// Inside a shop widget, this box is removed and the shop switches to its gem tab;
		// elsewhere, the current widget is closed and a shop widget is opened on gems.
		ShopWidget shop = transform.GetComponentInParent<ShopWidget>();
		if(shop == null)
		{
			Game.UIManager.CloseWidget();
			shop = Game.UIManager.ShowWidget(UINames.ShopWidget, false) as ShopWidget;
			shop.Init(ShopWidget.ShopType.Gem_Shop);
		}else
		{
			GameObject.Destroy(gameObject);
			shop.Init(ShopWidget.ShopType.Gem_Shop);
		}
	}
	
	private void CancelBuy()
	{
	}
	
	private void OnCloseBtnClick(GameObject go)
	{
		Destroy(gameObject);
	}
	
	void OnDestroy()
	{
		// The shared background is hidden only when this box is the sole child of the widget root,
		// so other open widgets keep it.
		if(Game.GameConfig.m_WidgetRoot.childCount == 1 && Game.GameConfig.m_WidgetRoot.GetChild(0).gameObject == gameObject)
		{
			Game.GameConfig.m_WidgetBG.SetActive(false);
		}
	}
	
}
