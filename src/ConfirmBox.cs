/*
 * A message box with confirm and cancel buttons; each button runs the callback supplied to Init,
 * if there is one, and then closes the box through the box manager.
 */
using UnityEngine;
public class ConfirmBox : MonoBehaviour
{
	public delegate void ConfirmDelegate();
	public delegate void CancelDelegate();
	public GameObject m_ConfirmBtn;
	public GameObject m_CancelBtn;
	public UILabel m_text;
	
	public ConfirmDelegate m_ConfirmCallBack;
	public CancelDelegate m_CancelCallBack;
	void Start ()
	{
		UIEventListener.Get(m_ConfirmBtn).onClick = OnConfirmBtn;
		UIEventListener.Get(m_CancelBtn).onClick = OnCancelBtn;
	}
	
	/// <summary>
	/// Either callback may be null; a null one is skipped and the box still closes.
	/// </summary>
	public void Init(string text, ConfirmDelegate confirmCallBack, CancelDelegate cancelCallBack)
	{
		m_text.text = text;
		m_ConfirmCallBack = confirmCallBack;
		m_CancelCallBack = cancelCallBack; 
	}
	
	private void OnConfirmBtn(GameObject go)
	{
		if(m_ConfirmCallBack != null)
		{
			m_ConfirmCallBack();
		}
		Game.BoxManger.CloseBox();
	}
	
	private void OnCancelBtn(GameObject go)
	{	
		if(m_CancelCallBack != null)
		{
			m_CancelCallBack();
		}
		Game.BoxManger.CloseBox();
	}
}
