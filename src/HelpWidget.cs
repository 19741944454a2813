/*
 * Help screen whose close button closes the current widget through UIManager.
 */
using UnityEngine;
using Framework.UI;

public class HelpWidget : BaseWidget {
	public GameObject m_CloseBtn;
	
	void Start () {
		UIEventListener.Get(m_CloseBtn).onClick = OnClose;
	}

	private void OnClose(GameObject go)
	{
		Game.UIManager.CloseWidget();
	}
}
