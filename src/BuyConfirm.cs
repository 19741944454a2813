/*
 * Purchase dialog for one shop entry. Init fills the icon, count and prices from the Tab_Shop row.
 * The buy button hands the pay code to the Android activity, whose reply arrives as a result code
 * in OnChinaTelecomPayFinished. Success credits diamonds or props and shows a GainShow popup;
 * failure closes the dialog and shows a notice.
 */
using UnityEngine;

using Framework.Data;

public class BuyConfirm : MonoBehaviour {

	public GameObject m_CloseBtn;
	public GameObject m_BuyBtn;
	
	public UISprite m_Icon;
	public UILabel m_Price;
	public UILabel m_Count;
	public GameObject m_DiscountObj;
	public UILabel m_DiscountNum;
	public UILabel m_DiscountBeforePrice;
	public UILabel m_TotalGet;
	public GameObject m_TotalGetObj;
	public GameObject m_DiscountPriceObj;
	
	private BallGameDefine.ShopTabItem mShopTabItem;

	void Start () {
		UIEventListener.Get(m_CloseBtn).onClick = OnClose;
		UIEventListener.Get(m_BuyBtn).onClick = OnBuy;
	}
	
	public void Init(BallGameDefine.ShopTabItem shopTabItem)
	{
		mShopTabItem = shopTabItem;
		// None has no shop row, so the dialog closes itself at once.
		if (mShopTabItem == BallGameDefine.ShopTabItem.None)
		{
			OnClose(null);	
			return;
		}
		
		Tab_Shop tabShop = DataPool.GetShopTab(shopTabItem);
		
		m_Icon.spriteName = tabShop.Icon;
		m_Icon.MakePixelPerfect();
		m_Count.text = tabShop.Number.ToString();
		// Prices are stored as strings: a value of 6 is shown as 6.00, and a non-numeric value
		// makes float.Parse throw.
		m_Price.text = float.Parse(tabShop.PriceRmb).ToString("f2");
		
		if (tabShop.Discount > 0)
		{
			m_DiscountObj.SetActive(true);
			m_TotalGetObj.SetActive(true);
			m_DiscountNum.text = tabShop.Discount.ToString();
			// Discount is a bonus amount: Number 50 with Discount 10 shows a total of 60.
			m_TotalGet.text = (tabShop.Number + tabShop.Discount).ToString();
		}
		else
		{
			m_DiscountObj.SetActive(false);
			m_TotalGetObj.SetActive(false);
		}
		
		// The strings are compared as text, so the old price shows whenever the two fields are
		// written differently.
		if (tabShop.CostRmb != tabShop.PriceRmb)	//折扣购买
		{
			m_DiscountPriceObj.SetActive(true);
			m_DiscountBeforePrice.text = float.Parse(tabShop.CostRmb).ToString("f2");
		}
		else
		{
			m_DiscountPriceObj.SetActive(false);	
		}
	}
	
	void OnClose(GameObject go)
	{
		Destroy(this.gameObject);	
	}
	
	void OnBuy(GameObject go)
	{
		string goodID = DataPool.GetPayGoodID(mShopTabItem);
		Game.Log("Buy GoodID = " + goodID);
		
		//中国电信C3.1协议
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject curActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		// The object name and method name let the Android side send the result back to
		// OnChinaTelecomPayFinished on this object.
		curActivity.Call("Pay", goodID, this.gameObject.name, "OnChinaTelecomPayFinished");
	}
	
	void OnChinaTelecomPayFinished(string retCode)
	{
		int i = int.Parse (retCode);
		// Codes 0 and 3 count as failure and 1 as success. Code 2 (cancel) leaves the dialog open,
		// and any other code does nothing.
		switch(i)
		{
		case 0:										// 支付结束 - 未知
			{
				Game.Log ("OnChinaTelecomPayFinished None");
				this.ShowPayFailed();
			}
			break;
		case 1:										// 支付结束 - 成功
			{
				Game.Log ("OnChinaTelecomPayFinished Success");
				this.ShowGain();
			}
			break;
		case 2:										// 支付结束 - 取消
			{
				Game.Log ("OnChinaTelecomPayFinished Cancel");
				
			}
			break;		
		case 3:										// 支付结束 - 失败
			{
				Game.Log ("OnChinaTelecomPayFinished Error");
				this.ShowPayFailed();
			}
			break;
		}
	}
	
	void ShowPayFailed()
	{
		Destroy(this.gameObject);
		Game.BoxManger.ShowNoticeBox(Game.Globalization.GetWord(LanguageIDDefine.CarrierIAPFailed));
	}
	
	void ShowGain()
	{
		int goalType = 0;
		Tab_Shop tab = DataPool.GetShopTab(this.mShopTabItem);
		int count = tab.Number;
		if (tab.Discount > 0)
		{
			count += tab.Discount;
		}
		switch(mShopTabItem)
		{
			case BallGameDefine.ShopTabItem.Gem_20:
			case BallGameDefine.ShopTabItem.Gem_50:
			case BallGameDefine.ShopTabItem.Gem_100:
			case BallGameDefine.ShopTabItem.Gem_200:
			{
				Game.DataPool.DiamondCount += count;
			}
			break;
			
			case BallGameDefine.ShopTabItem.Prop_Cross:
			case BallGameDefine.ShopTabItem.Prop_Bomb:
			case BallGameDefine.ShopTabItem.Prop_Color:
			case BallGameDefine.ShopTabItem.Prop_Refresh:
			case BallGameDefine.ShopTabItem.Prop_NewHammer:
			case BallGameDefine.ShopTabItem.Prop_AddTime:
			case BallGameDefine.ShopTabItem.Prop_AddLife:
			{
				// This cast requires these shop entries to share numeric values with
				// BallGamePropsType.
				Game.DataPool.IncreaseProps((BallGame.BallGamePropsType)mShopTabItem,count);
			}
			break;
		}
		
		// In the game window only this dialog is removed; elsewhere every open widget under the
		// widget root is closed.
		if (Game.UIManager.GetActivedWinName() == UINames.GameWindow)
		{
			Destroy(this.gameObject);
		}
		else
		{
			Game.UIManager.CloseWidget();
		}
		
		GameObject gainObj = Game.UIManager.ShowUIItem(UINames.GainShow);
		gainObj.GetComponent<GainShow>().Init(tab.Icon, count);
		gainObj.transform.parent = Game.GameConfig.m_WidgetRoot;
		gainObj.transform.localPosition = Vector3.zero;
		gainObj.transform.localScale = Vector3.one;
	}
	
}
