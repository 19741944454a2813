/*
 * Shows one prop's icon and its gem cost, both set through Init.
 */
using UnityEngine;
public class PropShopCell : MonoBehaviour 
{
	public UISprite m_Icon;
	public UILabel m_GemCount;
	
	public void Init(string spriteName, int costGemCount)
	{
		m_Icon.spriteName = spriteName;
		m_GemCount.text = costGemCount.ToString();
	}
}
