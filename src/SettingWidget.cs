/*
 * Toggles music and sound effects. Each toggle's sprite is shown when that setting is off.
 * OnEnable syncs both sprites every time the widget is shown, so changes made elsewhere show up.
 */
using UnityEngine;

public class SettingWidget : BaseWidget
{
    public GameObject m_CloseBtn;
    public GameObject m_AudioBtn;
    public GameObject m_EffectBtn;
    public GameObject m_AudioSprite;
    public GameObject m_EffectSprite;

	// Use this for initialization
	void Start () {
        UIEventListener.Get(m_CloseBtn).onClick = OnClose;
        UIEventListener.Get(m_AudioBtn).onClick = OnAudioClicked;
        UIEventListener.Get(m_EffectBtn).onClick = OnEffectBtnClicked;
	}

    void OnEnable()
    {
        m_AudioSprite.SetActive(!Game.Audio.EnableMusic);
        m_EffectSprite.SetActive(!Game.Audio.EnableSound);
    }

    void OnClose(GameObject go)
    {
        Game.UIManager.CloseWidget();
    }

    void OnAudioClicked(GameObject go)
    {
        // The flag is flipped first, and the sprite then reads the new value.
        Game.Audio.EnableMusic = !Game.Audio.EnableMusic;

        m_AudioSprite.SetActive(!Game.Audio.EnableMusic);
    }

    void OnEffectBtnClicked(GameObject go)
    {
        Game.Audio.EnableSound = !Game.Audio.EnableSound;

        m_EffectSprite.SetActive(!Game.Audio.EnableSound);        
    }
}
