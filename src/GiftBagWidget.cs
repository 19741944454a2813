/*
 * Offers a gift bag for purchase and grants its contents once payment succeeds. Init picks the
 * bag's view from the enum value, which doubles as a shop table ID. OnGetGift asks the Android
 * activity to pay for the matching goods ID, passing this GameObject's name and a callback method
 * name so the Java side can report a numeric result code back. On success, ShowGainUI adds the
 * bag's diamonds and props, stores per-bag markers in PlayerPrefs, fires GiftBagOpend and replaces
 * this widget with a GainShow.
 */
using UnityEngine;
using Framework.Data;
using Framework.UI;
using Framework.Event;
using BallGame;

public class GiftBagWidget : BaseWidget {
	
	/// <summary>
	/// Each value is cast to int as a shop table ID; the shop row's ItemID then selects the gift
	/// row.
	/// </summary>
	public enum GiftBagType
	{
		Android_NewPlayerBag = 8,	// 新手包
		Android_ShuangWanBag = 9,	// 双12救急包
		Android_SurpriseBag = 10,	// 惊喜包
		iOS_SurpriseBag = 110,
		iOS_ChuangGuan = 109,
		iOS_ChangWan = 108,
	}
	
	public UILabel m_Title;
	
	public GameObject m_CloseBtn;
	
	public GameObject m_AndroidRoot;
	public GameObject m_iOSRoot;
	
	public GameObject m_Android_NewPlayerBag;
	public GameObject m_Android_ShuangWanBag;
	public GameObject m_Android_SurpriseBag;

	public GameObject m_iOS_ChangWanBag;
	public GameObject m_iOS_ChuangGuanBag;
	public GameObject m_iOS_SurpriseBag;
	
	public GameObject m_GetBtn;

	public GameObject m_LimitPriceTips;

	public Transform m_BoxRoot;
	
	private GiftBagType m_GiftBagType;
	
	void Start ()
	{
		UIEventListener.Get(m_CloseBtn).onClick = OnClose;
		UIEventListener.Get(m_GetBtn).onClick = OnGetGift;
	}
	
	/// <summary>
	/// The Android root is shown and all three Android bag objects are hidden first, so only the
	/// one matching the type ends up active; isLimitPrice only toggles the price tip.
	/// </summary>
	public void Init(GiftBagType giftBagType, bool isLimitPrice = false)
	{
		m_iOSRoot.SetActive(false);
		m_AndroidRoot.SetActive(true);
		m_LimitPriceTips.SetActive(isLimitPrice);
		
		m_Android_NewPlayerBag.SetActive(false);
		m_Android_ShuangWanBag.SetActive(false);
		m_Android_SurpriseBag.SetActive(false);
		
		m_GiftBagType = giftBagType;
		
		Tab_Gift tab_Gift = DataTable.GetGiftByID(DataTable.GetShopByID((int)giftBagType).ItemID);
		switch(giftBagType)
		{
		case GiftBagType.Android_NewPlayerBag:
			m_Android_NewPlayerBag.SetActive(true);
			break;
		case GiftBagType.Android_ShuangWanBag:
			m_Android_ShuangWanBag.SetActive(true);
			break;
		case GiftBagType.Android_SurpriseBag:
			m_Android_SurpriseBag.SetActive(true);
			break;
		case GiftBagType.iOS_ChangWan:
			m_iOS_ChangWanBag.SetActive(true);
			break;
		case GiftBagType.iOS_ChuangGuan:
			m_iOS_ChuangGuanBag.SetActive(true);
			break;
		case GiftBagType.iOS_SurpriseBag:
			m_iOS_SurpriseBag.SetActive(true);
			break;
		// An undefined type is logged and the widget destroyed, though the title is still set
		// below.
		default:
			Game.LogError("Not Define Gift Bag");
			Destroy(this.gameObject);
			break;
		}
		
		m_Title.text = Game.Globalization.GetWord(DataTable.GetShopByID((int)m_GiftBagType).Name);
	}
	
	
	/// <summary>
	/// Only the three Android bag types map to a pay goods ID. The activity's Pay method receives
	/// it along with this GameObject's name and the name of the result method below, which it later
	/// calls by message.
	/// </summary>
	private void OnGetGift(GameObject go)
	{
		
		string goodID = string.Empty;
		
		if(m_GiftBagType == GiftBagType.Android_NewPlayerBag)
		{
			goodID = DataPool.GetPayGoodID(BallGameDefine.ShopTabItem.GiftBag_NewPlayer);
		}
		else if(m_GiftBagType == GiftBagType.Android_ShuangWanBag)
		{
			goodID = DataPool.GetPayGoodID(BallGameDefine.ShopTabItem.GiftBag_ShuangWan);
		}
		else if(m_GiftBagType == GiftBagType.Android_SurpriseBag)
		{
			goodID = DataPool.GetPayGoodID(BallGameDefine.ShopTabItem.GiftBag_Surprise);
		}
		Game.Log("Gift Bag GoodID = "+goodID);
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("Pay", goodID, gameObject.name,  
		        "OnChinaTelecomPayFinished");
	}
	
	/// <summary>
	/// Closes the current widget and opens the gem shop.
	/// </summary>
	private void ConfirmBuy()
	{
		Game.UIManager.CloseWidget();
		ShopWidget widget = Game.UIManager.ShowWidget(UINames.ShopWidget) as ShopWidget;
		widget.Init(ShopWidget.ShopType.Gem_Shop);		
	}
	
	private void CancelBuy()
	{
	}
	
	/// <summary>
	/// The result code is parsed as an integer: 0 and 3 show the failure notice, 1 grants the bag,
	/// 2 is a cancel that only logs, and other values do nothing.
	/// </summary>
	private void OnChinaTelecomPayFinished(string retCode)
	{
		switch (int.Parse(retCode))
		{
		case 0:
			Game.Log("OnChinaTelecomPayFinished None");
			ShowPayFailed();
			break;
		case 1:
			Game.Log("OnChinaTelecomPayFinished Success");
			ShowGainUI();
			break;
		case 2:
			Game.Log("OnChinaTelecomPayFinished Cancel");
			break;
		case 3:
			Game.Log("OnChinaTelecomPayFinished Error");
			ShowPayFailed();
			break;
		}
	}
	
	private void ShowPayFailed()
	{
		Game.BoxManger.ShowNoticeBox(Game.Globalization.GetWord(LanguageIDDefine.CarrierIAPFailed));
	}
	
	private void ShowGainUI()
	{
		Game.Log("OnGetGiftFinished Success");
		// 给出索要的物品
		Tab_Gift tabGift = DataTable.GetGiftByID(DataTable.GetShopByID((int)m_GiftBagType).ItemID);
		
		// 钻石单独处理
		if(tabGift.MoneyNum>0)
		{
			// Diamonds come from MoneyNum and are added only when that value is positive.
			Game.DataPool.DiamondCount += tabGift.MoneyNum;
		}
		
		// 道具
		for(int count = 0; tabGift.GetItemIDbyIndex(count) > 0; count ++)
		{
			// Items are read by index from 0 until GetItemIDbyIndex returns 0 or less; each ID is
			// cast to a prop type and its count added.
			int item_id = tabGift.GetItemIDbyIndex(count);
			int item_num = tabGift.GetItemNumbyIndex(count);
			Game.DataPool.IncreaseProps((BallGamePropsType)item_id, item_num);
			
		}
		
		// 保存结果
		if(m_GiftBagType == GiftBagType.Android_NewPlayerBag)
		{
			// The new-player bag writes two markers, its own and the limit-price flag for the next
			// launch; the ShuangWan branch writes nothing.
			PlayerPrefs.SetString(BallGameDefine.Android_NewPlayerGiftBag,StringMyEncode.encode("WML"));
			
			PlayerPrefs.SetString(BallGameDefine.LimitPriceNextLaunch,StringMyEncode.encode("WML"));
		}
		else if(m_GiftBagType == GiftBagType.Android_ShuangWanBag)
		{
			
		}
		else if(m_GiftBagType == GiftBagType.Android_SurpriseBag)
		{
			PlayerPrefs.SetString(BallGameDefine.Android_SurpriseGiftBag,StringMyEncode.encode("WML"));
		}
		else if(m_GiftBagType == GiftBagType.iOS_SurpriseBag)
		{
			PlayerPrefs.SetString(BallGameDefine.iOS_SurpriseGiftBag,StringMyEncode.encode("WML"));
		}
		
		// Listeners learn of the opened bag before this widget is replaced.
		Game.Event.Fire(EventDefine.GiftBagOpend);
		
		// 显示获得的礼包
		Game.UIManager.CloseWidget();
		GameObject oImage = Game.UIManager.ShowUIItem(UINames.GainShow);
		// The GainShow displays the shop row's icon with count 1 and is placed under the widget
		// root at zero position and unit scale.
		oImage.GetComponent<GainShow>().Init(DataTable.GetShopByID((int)m_GiftBagType).Icon, 1);
		oImage.transform.parent = Game.GameConfig.m_WidgetRoot;
		oImage.transform.localPosition = Vector3.zero;
		oImage.transform.localScale = Vector3.one;
	}
	
	private void OnClose(GameObject go)
	{
		// After closing, the ShuangWan and iOS ChuangGuan bags lead on to the gem shop; other bags
		// just close.
		Game.UIManager.CloseWidget();
		if(m_GiftBagType==GiftBagType.Android_ShuangWanBag || m_GiftBagType==GiftBagType.iOS_ChuangGuan)
		{
			ShopWidget widget = Game.UIManager.ShowWidget(UINames.ShopWidget) as ShopWidget;
			widget.Init(ShopWidget.ShopType.Gem_Shop);
		}
	}
}
