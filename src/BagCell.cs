/*
 * Fills one bag slot with an icon sprite name and a count.
 */
using UnityEngine;

public class BagCell : MonoBehaviour {

	public UISprite m_Icon;
	public UILabel m_Num;
	
	
	public void Init(string icon, int count)
	{
		m_Icon.spriteName = icon;
		m_Num.text = count.ToString();
	}
}
