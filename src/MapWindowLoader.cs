/*
 * Keeps only the map areas near the scroll view's position populated with levels. After each drag,
 * OnDragFinished turns the scroll offset into a range of area indices and passes it to Init. Init
 * hides the level root of every area outside that range and builds or fades in the areas inside
 * it.
 */
using UnityEngine;
using Framework.Data;
using System.Collections.Generic;

public class MapWindowLoader : MonoBehaviour {
	public UIScrollView m_ScrollView;
	
	void Start ()
	{
		m_ScrollView.onDragFinished = OnDragFinished;
	}
	
	public void Init(int starIndex, int endIndex) //from:2 to:4
	{
		//level need init
		List<int> needInitIndex = new List<int>();
		
		int lastAreaID = LevelDataManager.GetLastAreaID();
		for(int i = starIndex; i<= endIndex; i++)
		{
			// Indices below 1 or past the last area id are dropped, so ranges at either end
			// shrink.
			if(i<1 || i>lastAreaID) //最后一个地图已经出过了，不出新的地图
			{
				continue;
			}
			needInitIndex.Add(i);
		}

		//2 3 4
		for(int i = 1; i <= lastAreaID; i ++)
		{
			GameObject obj = m_ScrollView.transform.FindChild("Grid/"+i.ToString()).gameObject;
			MapLevelInit m = obj.GetComponentInChildren<MapLevelInit>();
			
			if(!needInitIndex.Contains(i))
			{
				if(m.m_LevelRoot.activeSelf)
				{
					m.m_LevelRoot.SetActive(false);
				}
				continue;
			}
			
			if(m != null)
			{
				// A level root with no children has never been built, so it is built once and then
				// shown; a built root that is inactive is only faded back in.
				if(m.m_LevelRoot.transform.childCount <= 0)
				{
					m.m_LevelRoot.SetActive(true);
					m.Init(i);
					
					m.Show();
				}
				else
				{	
					if(!m.m_LevelRoot.activeInHierarchy)
					{
						m.Show();
					}
				}
			}
		}
	}
	
	public void OnDragFinished ()
	{	
		
		// Example: an offset of 1.3 grid heights gives centerIndex 2 against y+1 = 2.3, so next
		// grows and the range is 1 to 4; at 1.7 centerIndex is 3, prev shrinks, and the range is
		// again 1 to 4.
		float y = Mathf.Abs (m_ScrollView.transform.localPosition.y) / BallGameDefine.MapWinGridHeight;
		
		int centerIndex = Mathf.RoundToInt (y) + 1;
		int prev = centerIndex - 1;
		int next = centerIndex + 1;
		if (centerIndex > y + 1) {
			prev --;
		} else if (centerIndex < y + 1) {
			next ++;
		}
		
		if (centerIndex > LevelDataManager.GetLastAreaID ()) {
			centerIndex = LevelDataManager.GetLastAreaID ();
		} else if (centerIndex <= 0) {
			centerIndex = 1;
		}

		Init (prev, next);
	}
}
