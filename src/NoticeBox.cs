/*
 * Notice box showing a given text; its close button asks BoxManger to close the box.
 */
using UnityEngine;

public class NoticeBox : MonoBehaviour {
	
	public GameObject m_CloseBtn;
	public UILabel m_Text;
	void Start () {
		UIEventListener.Get(m_CloseBtn).onClick = OnClose;
	}
	
	public void Init(string text)
	{
		m_Text.text = text;
	}	
	
	private void OnClose(GameObject go)
	{
		Game.BoxManger.CloseBox();
	}
}
