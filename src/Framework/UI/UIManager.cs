/*
 * Keeps one active window plus any open widgets. ShowWindow destroys every existing window before
 * loading the new one, saving and restoring the map scroll position around the switch. Widgets are
 * loaded by name and closed either all at once or by type. SwitchWidget and BackToBeforeWidget
 * remember one previous widget to return to.
 */
using UnityEngine;


namespace Framework.UI
{
	public class UIManager
	{
		private UINames mActiveWinNames;
		
		public Vector3 MapWinScrollDragAmount = Vector3.zero;
		
		public BaseWindow ShowWindow(UINames winNames)
		{
			Transform winRoot = Game.GameConfig.UIWindowRoot;
			// The map's scroll position is saved before the window is destroyed, so a later return
			// to the map restores it.
			if (mActiveWinNames == UINames.MapWindow)
			{
				MapWindow mapWin = winRoot.GetComponentInChildren<MapWindow>();
				MapWinScrollDragAmount = mapWin.m_ScrollView.transform.localPosition;
			}
			
			while(winRoot.childCount > 0)
			{
				Object.DestroyImmediate(winRoot.GetChild(0).gameObject);		
			}
			
			mActiveWinNames = winNames;
			GameObject winObj = Game.Resource.LoadWindow(winNames.ToString());
			BaseWindow baseWin = winObj.GetComponent<BaseWindow>();
			if (mActiveWinNames == UINames.MapWindow)
			{
				// With no saved position, the map scrolls to the last entered area: area 3 gives y
				// = -2 × MapWinGridHeight.
				if (MapWinScrollDragAmount == Vector3.zero)
				{
					int LastEnterAreaIdx = Framework.Data.LevelDataManager.GetLastEnterArea();
					float height = (LastEnterAreaIdx - 1) * BallGameDefine.MapWinGridHeight;
					MapWinScrollDragAmount = new Vector3(0, -1f*height, 0);	
				}
				
				MapWindow mapWin = baseWin as MapWindow;
				mapWin.m_ScrollView.transform.localPosition = MapWinScrollDragAmount;
				// The panel clip offset is the scroll view's offset with y negated, which keeps
				// clipping aligned with the shifted content.
				mapWin.m_ScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(MapWinScrollDragAmount.x, -1f * MapWinScrollDragAmount.y);
				mapWin.GetComponent<MapWindowLoader>().OnDragFinished();
			}
			return baseWin;
		}
		
		public UINames GetActivedWinName()
		{
			return mActiveWinNames;	
		}
		
		public BaseWidget ShowWidget(UINames widgetNames, bool hasBg = false)
		{
			GameObject widgetObj = Game.Resource.LoadWidget(widgetNames.ToString());
			BaseWidget baseWidget = widgetObj.GetComponent<BaseWidget>();
			// The shared background is on unless hasBg is true.
			Game.GameConfig.m_WidgetBG.SetActive(!hasBg);
			return baseWidget;
		}
		
		public void CloseWidget()
		{
			Transform widgetRoot = Game.GameConfig.m_WidgetRoot;
			
			for(int i = widgetRoot.childCount-1; i >= 0; i--)
			{
				Object.DestroyImmediate(widgetRoot.GetChild(i).gameObject);	
			}
			
			Game.GameConfig.m_WidgetBG.SetActive(false);
		}
		
		public void CloseThisWidget<T>(System.Type widget) where T : BaseWidget
		{
			Transform widgetRoot = Game.GameConfig.m_WidgetRoot;
			
			for(int i = widgetRoot.childCount-1; i >= 0; i--)
			{
				// Each child under the widget root needs a BaseWidget component, and only exact
				// type matches are removed.
				if (widgetRoot.GetChild(i).GetComponent<BaseWidget>().GetType() == widget)
				{
					Object.DestroyImmediate(widgetRoot.GetChild(i).gameObject);				
				}
			}
			
			if (widgetRoot.childCount <= 0)
			{
				Game.GameConfig.m_WidgetBG.SetActive(false);	
			}
		}
		
		UINames beforeWidget = UINames.NONE;
		public int fromArg = -1;
		public BaseWidget SwitchWidget(UINames from, UINames to, int fromArg = -1)
		{
			this.beforeWidget = from;
			this.fromArg = fromArg;
			this.CloseWidget();
			return this.ShowWidget(to);
		}
		
		public void BackToBeforeWidget()
		{
			if (beforeWidget == UINames.NONE)
			{
				this.CloseWidget();
				return;
			}
			
			this.CloseWidget();
			BaseWidget widget = this.ShowWidget(beforeWidget);
			if (widget is PropWidget)
			{
				// Only fromArg values 4 to 6 are used as a props type to re-init the prop widget;
				// any other value closes it again.
				if (fromArg >= 4 && fromArg <= 6)
				{
					(widget as PropWidget).Init((BallGame.BallGamePropsType)fromArg, null);
				}
				else
				{
					this.CloseWidget();
				}
			}
			this.fromArg = -1;
			this.beforeWidget = UINames.NONE;
		}
		
		public GameObject ShowUIItem(UINames item)
		{
			return Game.Resource.LoadPrefab("UIItem/" + item.ToString());
		}
	}

}
