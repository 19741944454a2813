/*
 * Drives one level button on the map. Callers pick InitNotOpen, InitOpened or InitSOS to set the
 * button's visuals and its stored LevelData. InitOpened and InitSOS then check whether this level
 * should be entered automatically after a short delay. A click, or that automatic path, runs
 * OnEnterLevel, which either asks for lives or opens the goal widget for the stored level.
 */
using UnityEngine;
using System.Collections;

using Framework.Data;

public class BallGameLevel : MonoBehaviour
{
	public UILabel  m_Level;
	public UISprite[] m_Stars = new UISprite[3];
	public GameObject m_Actor;
	public GameObject m_Bg;
	public GameObject m_GrayBg;
	public Transform  m_SOSRoot;
	
	//private 
	private LevelData mLevelData = null;
	public Transform m_FBPicRoot;
	
	// Use this for initialization
	void Start () {
		// Clicks anywhere on the button go to OnEnterLevel. InitNotOpen disables the collider, so
		// locked levels receive no clicks.
		UIEventListener.Get(gameObject).onClick = OnEnterLevel;
	}

	public void InitNotOpen(int levelIndex)
	{
		mLevelData = null;
		
		m_Level.text = levelIndex.ToString();
		m_GrayBg.SetActive(true);
		m_Bg.SetActive(false);
		m_Actor.SetActive(false);
		this.collider.enabled = false;
		
		for(int i = 0; i <m_Stars.Length; i++)
		{
			m_Stars[i].gameObject.SetActive(false);	
		}
	}
	
	public void InitOpened(int levelIndex, LevelData levelData)
	{
		
		int AreaID = LevelDataManager.GetAreaIDByLevelID(levelIndex);
		m_Bg .GetComponent<UISprite>().spriteName = Framework.Data.DataTable.GetFubenAreaByID(AreaID).ResourceBase;
		
		this.mLevelData = levelData;
		// Null data, or a level number past LevelDataManager.GetLastLevel, is shown as locked.
		// InitNotOpen clears mLevelData again, and the return skips the auto-enter check.
		if (levelData == null || mLevelData.level > LevelDataManager.GetLastLevel())
		{
			InitNotOpen(levelIndex);
			return;
		}
		
		m_Level.text = levelData.level.ToString();
		
		this.m_GrayBg.SetActive(false);
		this.m_Bg.SetActive(true);
		this.m_Actor.SetActive(true);
		this.collider.enabled = true;
		
		for(int i = 0; i <m_Stars.Length; i++)
		{
			m_Stars[i].gameObject.SetActive(true);
			// Stars fill from the left: with starCount 2, stars 0 and 1 get map_star1 and star 2
			// gets map_star2.
			if (levelData.starCount >= (i+1))
			{
				m_Stars[i].spriteName = "map_star1";	
			}
			else
			{
				m_Stars[i].spriteName = "map_star2";		
			}
		}
		
		this.CheckToDirectEnter();
	}
	
	public void InitSOS(int levelIndex, LevelData levelData)
	{
		int AreaID = LevelDataManager.GetAreaIDByLevelID(levelIndex);
		m_Bg .GetComponent<UISprite>().spriteName = Framework.Data.DataTable.GetFubenAreaByID(AreaID).ResourceBase;
		
		this.mLevelData = levelData;
		
		m_Level.text = levelIndex.ToString();
		
		for(int i = 0; i <m_Stars.Length; i++)
		{
			m_Stars[i].gameObject.SetActive(false);	
		}
		
		this.m_Bg.SetActive(true);
		this.m_GrayBg.SetActive(false);
		this.m_Actor.SetActive(false);
		
		GameObject sos = Game.Resource.LoadWidget(UINames.BallGameSOS.ToString());
		sos.transform.parent = m_SOSRoot;
		sos.transform.localPosition = Vector3.zero;
		sos.transform.localScale = Vector3.one;
		
		this.CheckToDirectEnter();
	}
	
	void CheckToDirectEnter()
	{
		// Auto-enter happens only for the level right after the last one entered, and only when
		// the continue flag is set. It is skipped when the last level is 10 or while any widget is
		// open.
		if (mLevelData.level == LevelDataManager.GetLastEnterLevel()+1)
		{
			if (Game.DataPool.mLevelDataManager.isGameQuitWithGoOn)
			{
				if (LevelDataManager.GetLastLevel() == 10)
				{
					return;
				}
				if (Game.GameConfig.m_WidgetRoot.childCount > 0)
				{
					return;
				}
				StartCoroutine(WaitToShowEnterLevel());
			}
		}
	}
	
	IEnumerator WaitToShowEnterLevel()
	{
		yield return new WaitForSeconds(0.2f);
		// Widgets are checked again after the 0.2 s wait, since one may have opened meanwhile.
		// Over the map, a wait mask blocks input for another 0.3 s.
		if (Game.GameConfig.m_WidgetRoot.childCount <= 0)
		{
			Transform WinRoot = Game.GameConfig.UIWindowRoot;
			MapWindow map = WinRoot.GetComponentInChildren<MapWindow>();
			if (map != null)
			{
				map.m_WaitMask.SetActive(true);
				yield return new WaitForSeconds(0.3f);
				map.m_WaitMask.SetActive(false);
				OnEnterLevel(gameObject);
			}
			else
			{
				OnEnterLevel(gameObject);	
			}
		}
	}
	
	void OnEnterLevel(GameObject level)
	{
		{
			// With no lives left, the add-life widget is shown instead of entering the level.
			if( Game.DataPool.mLifeManager.GetLife() <= 0 )
			{
				AddLifeWidget addLifeWidget = Game.UIManager.ShowWidget(UINames.AddLifeWidget) as AddLifeWidget;
				addLifeWidget.Init();
				return;
			}
			
			string tmpStr = "imeBal";
			string tmpStr2 = "main";
			string keyStr = "T" + tmpStr+"l_Re"+tmpStr2;
			// The key is built from literal pieces. When it holds 5 and this is level 5, the goal
			// widget is skipped. The help widget then opens only if the bomb, color and cross prop
			// counts sum to the life count, and the key is deleted so this happens once.
			if( PlayerPrefs.HasKey(keyStr) && PlayerPrefs.GetInt(keyStr) == 5 && mLevelData.level == 5)
			{
				if( Game.DataPool.GetPropsCountByType(BallGame.BallGamePropsType.Props_Bomb) + Game.DataPool.GetPropsCountByType(BallGame.BallGamePropsType.Props_Color) + Game.DataPool.GetPropsCountByType(BallGame.BallGamePropsType.Props_Cross) == Game.DataPool.mLifeManager.GetLife() )
				{
					Game.UIManager.ShowWidget(UINames.Helpwidget);
				}

				PlayerPrefs.DeleteKey(keyStr);
			}
			else
			{
				GoalWidget widget = Game.UIManager.ShowWidget(UINames.GoalWidget) as GoalWidget;
				widget.Init(mLevelData);
			}
		}
	}
}
