/*
 * Shows one modal box at a time under the box root. Each Show method returns early while a box is
 * flagged as shown. CreateBox sets the flag, loads and places the prefab, and turns on the widget
 * background; CloseBox destroys every box and clears the flag.
 */
using UnityEngine;

namespace Framework.UI
{
	public class BoxManager
	{
		bool isShowed = false;
		public void ShowConfirmBox(string text, ConfirmBox.ConfirmDelegate confirmCallBack, ConfirmBox.CancelDelegate cancelCallBack)
		{
			// A second request while a box is open is dropped, not queued.
			if (isShowed)
			{
				return;
			}
			GameObject confirmBox = CreateBox(BoxType.ConfirmBox);
			confirmBox.GetComponent<ConfirmBox>().Init(text, confirmCallBack, cancelCallBack);
		}
		
		public void ShowPayBox(string text, ConfirmBox.ConfirmDelegate confirmCallBack, ConfirmBox.CancelDelegate cancelCallBack)
		{
			if (isShowed)
			{
				return;
			}
			GameObject payBox = CreateBox(BoxType.PayBox);
			payBox.GetComponent<PayBox>().Init(text, confirmCallBack, cancelCallBack);
		}
		
		public void ShowNoticeBox (string text)
		{
			if (isShowed)
			{
				return;
			}
			GameObject noticeBox = CreateBox(BoxType.NoticeBox);
			noticeBox.GetComponent<NoticeBox>().Init(text);
		}
		
		public void ShowLoadingBox()
		{
			if (isShowed)
			{
				return;
			}
			CreateBox(BoxType.LoadingBox);
		}
		
		private GameObject CreateBox(BoxType type)
		{
			isShowed = true;
			GameObject box = Game.Resource.LoadWidget(type.ToString());
			box.transform.parent = Game.GameConfig.m_BoxRoot;
			box.transform.localPosition = Vector3.zero;
			box.transform.localScale = Vector3.one;
			Game.GameConfig.m_WidgetBG.SetActive(true);
			
			return box;
		}
		
		public void CloseBox()
		{
			for(int i = Game.GameConfig.m_BoxRoot.childCount-1; i >= 0; i--)
			{
				Object.DestroyImmediate(Game.GameConfig.m_BoxRoot.GetChild(i).gameObject);	
			}
			
			// The shared background stays on if a widget is still open beneath.
			if (Game.GameConfig.m_WidgetRoot.childCount<=0)
			{
				Game.GameConfig.m_WidgetBG.SetActive(false);	
			}
			
			isShowed = false;
		}
	}
}
