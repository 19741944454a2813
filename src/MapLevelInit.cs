/*
 * Builds the level buttons for one map area and fades them in. Init creates a level widget for
 * each city id in the area's inclusive range and places it at its table position. It then gives
 * each level one of three states: not open, SOS or opened. Show makes the level root visible and
 * tweens its alpha from 0 to 1 over one second.
 */
using UnityEngine;
using Framework.Data;

public class MapLevelInit : MonoBehaviour {
	public GameObject m_LevelRoot;
	public MapLevelInit ()
	{
	}

	public void Init (int mapIndex)
	{
		Tab_FubenArea mapData = DataTable.GetFubenAreaByID (mapIndex);

		for (int cIndex = mapData.CityIDBegin; cIndex <= mapData.CityIDEnd; cIndex++) {
			Tab_FubenCity curLevelData = DataTable.GetFubenCityByID (cIndex);

			GameObject level = Game.Resource.LoadWidget (UINames.BallGameLevel.ToString ());
			level.name = cIndex.ToString ();
			level.transform.parent = m_LevelRoot.transform;
			level.transform.localPosition = new Vector3 (curLevelData.PosX, curLevelData.PosY, 1f);
			level.transform.localScale = Vector3.one;
			
            LevelData LevelData = Game.DataPool.mLevelDataManager.GetLevelByIndex(cIndex);
			
            // A level is locked when it has no saved data, or when time-limited mode is on and its
            // index is past the limit level.
            if (LevelData == null || (BallGameDefine.isNeedTimeLimit && cIndex > BallGameDefine.LimitLevel))
			{
				level.GetComponent<BallGameLevel>().InitNotOpen(cIndex);
			}
			else if (cIndex == LevelDataManager.GetLastLevel()
				&& LevelData.starCount <= 0) //判断当前关卡是否是最新关卡
			{
				level.GetComponent<BallGameLevel>().InitSOS(cIndex, LevelData);

			}else
			{
			
				level.GetComponent<BallGameLevel>().InitOpened(cIndex, LevelData);
			}
			
		}
	}
	
	public void Show()
	{
		m_LevelRoot.SetActive(true);
		
		m_LevelRoot.GetComponent<UIWidget>().alpha = 0f;
		TweenAlpha ta = m_LevelRoot.GetComponent<TweenAlpha>();
		if(ta == null)
		{
			ta = m_LevelRoot.AddComponent<TweenAlpha>();
		}
		ta.from = 0f;
		ta.to  = 1f;
		ta.duration = 1f;
		ta.ResetToBeginning();
		ta.PlayForward();

	}
}
