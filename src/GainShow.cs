/*
 * Shows a gained item. Init mutes music, plays the pickup sound and sets the icon and count, while
 * Start hides the count and its X label until ShowEffect reveals them along with the effect and
 * makes the widget close on click. Music is unmuted in OnDestroy.
 */
using UnityEngine;
using BallGame;
using Framework.Audio;
using Framework.UI;
using Framework.Data;
using Framework.Event;

public class GainShow : BaseWidget {
	
	public UISprite m_GainSprite;
	public GameObject m_GainEffect;
	public UILabel m_Num;
	public GameObject m_LabelX;
	
	void Start () {
		m_Num.gameObject.SetActive(false);
		m_LabelX.SetActive(false);
	}
	
	public void Init(string icon, int count)
	{
		// 设置音乐静音
		Game.Audio.MusicMute(true);
		
		// 播放音效
		Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Get_Props);
		
		m_Num.text = count.ToString();
		
		if(m_GainSprite != null)
		{
			m_GainSprite.spriteName = icon;
			m_GainSprite.MakePixelPerfect();
		}
	}
	
	public void ShowEffect()
	{
		m_GainEffect.SetActive(true);
		m_Num.gameObject.SetActive(true);
		m_LabelX.SetActive(true);
		UIEventListener.Get(this.gameObject).onClick = OnClickGift;
		
	}
	
	private void OnClickGift(GameObject btn)
	{
		if(this.gameObject!=null)
		{
			Transform widgetRoot = Game.GameConfig.m_WidgetRoot;
			// If this widget is the widget root's only child, the shared widget background is
			// hidden before the widget is destroyed.
			if(widgetRoot.childCount==1 && widgetRoot.GetChild(0).gameObject==this.gameObject)
			{
				Game.GameConfig.m_WidgetBG.SetActive(false);
			}
			GameObject.DestroyImmediate(this.gameObject);
		}
	}

	void OnDestroy()
	{
		// 恢复静音
		Game.Audio.MusicMute(false);
	}
}
