/*
 * Shows a level's goal screen before play: the level's goal type icons, the three star score
 * thresholds, the stars already earned and a title, then starts the level when the play button is
 * tapped. Init stores the LevelData and builds the UI from it. OnEnterLevel closes the widget,
 * saves the level as the last one entered and hands off to BallGameManager.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework.UI;
using Framework.Event;
using BallGame;
using Framework.Data;

public class GoalWidget : BaseWidget {
	
	public GameObject m_CloseBtn;
	public UILabel m_Title;
	
	public GameObject[] m_Star = new GameObject[3];
	public UISprite m_Aim1;
	public UILabel m_AimLabel;
	public UILabel[] m_AimScore = new UILabel[3];
	public UISprite[] m_Aim3 = new UISprite[3];
	public UISprite[] m_Aim2 = new UISprite[2];
	
	public GameObject m_PlayShow;
	
	private LevelData mLevelData;
	
	/// <summary>
	/// Gravity is reset to the standard downward 9.81 each time this screen starts.
	/// </summary>
	void Start () {
		// 设置地心引力
		Physics.gravity = new Vector3(0,-9.81f,0);
		
		UIEventListener.Get(m_CloseBtn).onClick = OnClose;
		UIEventListener.Get(m_PlayShow).onClick = OnEnterLevel;
	}
	
	public void Init(LevelData levelData)
	{
		mLevelData = levelData;
		
		m_PlayShow.SetActive(true);
		
		InitUI();
	}
	
	private void InitUI()
	{
		// Three or more types use the three-icon row (only the first three appear), two use the
		// two-icon row, and anything else the single icon, which needs at least one type in the
		// list.
		List<BallGameType> typeList = BallGameTypeManager.GetGameTypeListByLevelID(mLevelData.level);
		
		if(typeList.Count>=3)
		{
			m_Aim3[0].transform.parent.gameObject.SetActive(true);
			// Each type is cast to BallGameTypeIcon and its enum name is used as the sprite name.
			m_Aim3[0].spriteName = ((BallGameTypeIcon)typeList[0]).ToString();
			m_Aim3[1].spriteName = ((BallGameTypeIcon)typeList[1]).ToString();
			m_Aim3[2].spriteName = ((BallGameTypeIcon)typeList[2]).ToString();
		}else if(typeList.Count == 2)
		{
			m_Aim2[0].transform.parent.gameObject.SetActive(true);
			m_Aim2[0].spriteName = ((BallGameTypeIcon)typeList[0]).ToString();
			m_Aim2[1].spriteName = ((BallGameTypeIcon)typeList[1]).ToString();
		}else
		{
			m_Aim1.transform.parent.gameObject.SetActive(true);
			m_Aim1.spriteName = ((BallGameTypeIcon)typeList[0]).ToString();
		}
		
		List<int> threeStarInfor = DataPool.GetLevelThreeStarScore(mLevelData.level);
		
		// All stars are hidden first; for example, starCount 2 then turns on stars 0 and 1.
		for(int index=0;index<3;index++)
		{
			m_Star[index].SetActive(false);
			m_AimScore[index].text = threeStarInfor[index].ToString();
		}
		if(mLevelData.starCount >= 1)
			m_Star[0].SetActive(true);
		if(mLevelData.starCount >= 2)
			m_Star[1].SetActive(true);
		if(mLevelData.starCount >= 3)
			m_Star[2].SetActive(true);
		
		m_AimLabel.text = BallGameTypeManager.GetTypeIntroText(mLevelData.level,typeList);

		m_Title.text =string.Format(Game.Globalization.GetWord(LanguageIDDefine.GoalWidgetTitle), mLevelData.level.ToString());
	}
	
	private void OnClose(GameObject btn)
	{
		Game.UIManager.CloseWidget();
	}
	
	private void OnEnterLevel(GameObject btn)
	{
		OnClose(null);
		
		PlayerPrefs.SetString(BallGameDefine.LastEnterLevel, StringMyEncode.encode(mLevelData.level.ToString()));
		
		BallGameManager.Instance.InitGame(mLevelData.level);
	}
	
	/// <summary>
	/// Random.Range with ints excludes 25, so seed runs from 0 to 24: 0-4 gives Color (5 in 25,
	/// 20%), 5-14 Cross (40%), 15-24 Bomb (40%).
	/// </summary>
	private BallGameDefine.RewardType RandReward()
	{
		int seed = Random.Range(0,25);
		if(seed< 5)
		{
			return BallGameDefine.RewardType.Color_Props;
		}else if(seed< 15)
		{
			return BallGameDefine.RewardType.Cross_Props;
		}else 
		{
			return BallGameDefine.RewardType.Bomb_Props;
		}
	}
	
	void OnDestroy()
	{
	}
}
