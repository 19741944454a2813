/*
 * Displays one gem offer from the shop table (icon, price, amount and discount badge). On click it
 * opens a buy-confirm box for that offer inside the enclosing shop widget's box root. Init must
 * run before the button is clicked, since the click uses the shop id that Init stores.
 */
using UnityEngine;
using Framework.Data;
public class GemShopCell : MonoBehaviour 
{
	public GameObject m_Discount;
	public UILabel m_DiscountNum;
	public UILabel m_Price;
	public UILabel m_Num;
	public UISprite m_Icon;
	public GameObject m_Btn;
	
	private int mShopTabID;
	
	void Start ()
	{		
		UIEventListener.Get(m_Btn).onClick = OnBuyGem;
	}
	
	public void Init(int shopTabID)
	{
		mShopTabID = shopTabID;
		Tab_Shop data = DataPool.GetShopTab((BallGameDefine.ShopTabItem)mShopTabID);
		m_Icon.spriteName = data.Icon;
		m_Icon.MakePixelPerfect();
		// PriceRmb is stored as a string; it is parsed and shown with two decimals, e.g. "6"
		// becomes ¥ 6.00.
		m_Price.text = "¥ " + float.Parse(data.PriceRmb).ToString("f2");
		m_Num.text = "X"+data.Number.ToString();
		if(data.Discount > 0)
		{
			m_Discount.SetActive(true);
			m_DiscountNum.text = "X"+data.Discount.ToString();
			
		}else
		{
			m_Discount.SetActive(false);
		}
	}
	
	private void OnBuyGem(GameObject go)
	{
		GameObject confirmBox = Game.UIManager.ShowUIItem(UINames.BuyConfirm);
		confirmBox.transform.parent = GetComponentInParent<ShopWidget>().m_BoxRoot;
		confirmBox.transform.localPosition = Vector3.zero ;
		confirmBox.transform.localScale = Vector3.one;
		confirmBox.GetComponent<BuyConfirm>().Init((BallGameDefine.ShopTabItem)mShopTabID);
	}
	
}
