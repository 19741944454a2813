/*
 * Drives the end-of-level screen: a win animation followed by a result table, a failure box
 * offering extra time, or a quit confirmation. The win path needs two things, in either order: the
 * BallGameWinAnimFinished event and a DoShowWinTable call with the result. The flags
 * isWinAnimPlayFinish and isNeedShowWinTable let whichever arrives second open the table, and
 * isShowedWinTable keeps it to one showing. Button handlers then hand control back to
 * BallGameManager (retry, quit, continue) or open shop and gift widgets, and most of them destroy
 * this widget's GameObject at once. Event handlers registered in Start are removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using BallGame;
using Framework;
using Framework.Data;
using Framework.Audio;
using Framework.Event;
using Framework.UI;
using System.IO;

// 结算界面 
public class ClearingWidget : BaseWidget {
	public GameObject m_WinTable;
	public GameObject m_LoseBox;
	public GameObject m_WinAnimObj;
	public GameObject m_LoseAnim;
	public GameObject m_QuitConfirm;
	
	public GameObject m_FailureCloseBtn;
	public GameObject m_RetryBtn;
	public GameObject m_FailureRetryBtn;
	public GameObject m_GoOnBtn;
	
	public GameObject m_BuyTimesBtn;	// 双倍时间购买
	public GameObject m_CancelBtn;
	
	public GameObject m_CloseBtn;
	public GameObject m_ShareBtn;
	public GameObject m_QuitSureBtn;
	public GameObject m_QuitCancelBtn;
	
	public GameObject m_BG;
	
	public UILabel m_Score;		// 分数
	public UILabel[] m_StarScore = new UILabel[3];
	public UISprite m_WinSprite;
	public Animator m_WinAnim;
	public Animator m_FailureAnim;
	public UILabel m_Level;		// 关卡ID
	public UILabel m_CostBuy;
	
	/// <summary>
	/// Result passed to DoShowWinTable; ShowWinTable reads its StarCount and Score and hands it to
	/// SaveSuccessInfor.
	/// </summary>
	private BallGame.BallGameResult m_GameResult;
	
	private bool isWinAnimPlayFinish=false;		// 胜利下掉动画是否播放完毕
	private bool isNeedShowWinTable=false;		// 需要显示赢
	private bool isShowedWinTable=false;		// 是否已经显示了胜利界面
	private bool isShowedWinAnim=false;			// 是否已经显示胜利动画
	
	/// <summary>
	/// The lose-box and win-table retry buttons share OnRetryBtnClicked, and m_CloseBtn leads to
	/// the map. The two event handlers registered here stay paired with the unregister calls in
	/// OnDestroy.
	/// </summary>
	void Start () {
		UIEventListener.Get(m_FailureCloseBtn).onClick = OnCloseBtnClicked;
		UIEventListener.Get(m_RetryBtn).onClick = OnRetryBtnClicked;
		UIEventListener.Get(m_GoOnBtn).onClick = OnGoOnBtnClicked;
		UIEventListener.Get(m_BuyTimesBtn).onClick = OnBuyTimesClicked;
		UIEventListener.Get(m_CancelBtn).onClick = OnCancelCliced;
		UIEventListener.Get(m_FailureRetryBtn).onClick = OnRetryBtnClicked;
		UIEventListener.Get(m_QuitSureBtn).onClick=OnQuitSure;
		UIEventListener.Get(m_QuitCancelBtn).onClick=OnQuitCancel;
		UIEventListener.Get(m_CloseBtn).onClick = OnGoMapBtnClicked;
		UIEventListener.Get(m_ShareBtn).onClick = OnShareBtnClicked;
		
		Game.Event.RegisterEventHandler(EventDefine.BallGameWinAnimFinished, OnWinAnimPlayFinished);
		Game.Event.RegisterEventHandler(EventDefine.BallGameFailureAnimDownFinished, OnFailureAnimDownFinished);
	}
	
	/// <summary>
	/// Turns off every overlay and all star-score labels, so each show method starts from a blank
	/// screen and enables only its own parts.
	/// </summary>
	private void HideAll()
	{
		m_WinAnimObj.SetActive(false);
		m_LoseAnim.SetActive(false);
		m_WinTable.SetActive(false);
		m_LoseBox.SetActive(false);
		m_QuitConfirm.SetActive(false);
		for(int i = 0; i<m_StarScore.Length; i++)
		{
			m_StarScore[i].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Plays the win animation at most once, and not at all once the table is up; the flag is set
	/// before HideAll, so a second call returns early.
	/// </summary>
	public void DoShowWinAnim()
	{
		// 只能显示一次
		if(isShowedWinAnim)
			return;
		
		// 如果已经显示出界面了，就放弃播放
		if(isShowedWinTable)
			return;
		
		isShowedWinAnim = true;
		
		HideAll();
		m_WinAnimObj.SetActive(true);
	}
	
	/// <summary>
	/// Handler for BallGameWinAnimFinished. It marks the animation done and opens the table now if
	/// DoShowWinTable already arrived; otherwise DoShowWinTable opens it when called.
	/// </summary>
	public void OnWinAnimPlayFinished(EventDefine ed, object[] args)
	{
		isWinAnimPlayFinish = true;
		m_WinAnimObj.SetActive(false);
		m_BG.SetActive(false);
		
		if(isNeedShowWinTable)
		{
			ShowWinTable();
		}
	}
	
	/// <summary>
	/// For example, if the result arrives while the animation still plays, isWinAnimPlayFinish is
	/// false, so only the request flag and the result are stored, and OnWinAnimPlayFinished later
	/// calls ShowWinTable.
	/// </summary>
	public void DoShowWinTable(BallGameResult result)
	{
		isNeedShowWinTable = true;
		m_GameResult = result;
		
		if(isWinAnimPlayFinish)
		{
			ShowWinTable();
		}
	}
	
	private void ShowWinTable()
	{
		// The pending request is cleared before the guard, so a repeat request after the table is
		// up is simply dropped.
		isNeedShowWinTable = false;
		m_WinAnimObj.SetActive(false);
		
		// This guard keeps the success save, the music and sound, and the analytics event to a
		// single run per widget.
		if(isShowedWinTable)
			return;
		
		// 显示窗口
		BallGameManager.Instance.SaveSuccessInfor(m_GameResult);
		Game.Audio.PlayMusic(BallGameDefine.SoundName.Music_Game.ToString(), 1.0f, 0);
		Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Win);
		AnalyticsManager.Instance.RecordEventWithArgsAndValue
			(AnalyticsDefine.EventDefine.ClearanceSucceed.GetHashCode().ToString(),new System.Collections.Generic.Dictionary<string, string>(),BallGameManager.Instance.DataPool.LevelID);
		m_WinTable.SetActive(true);
		
		isShowedWinTable=true;
		
		// The background hidden in OnWinAnimPlayFinished comes back behind the table.
		m_BG.SetActive(true);
		
		int level=BallGameManager.Instance.DataPool.LevelID;	// 获得关卡ID
		
		m_Level.text=string.Format(Game.Globalization.GetWord(LanguageIDDefine.GoalWidgetTitle),level); // 设置关卡ID
		
		// The list holds the score needed for one, two and three stars at indexes 0 to 2 and must
		// have three entries. The labels show the thresholds not yet reached: with 1 star, the 2-
		// and 3-star scores at indexes 1 and 2 appear; with 2 stars only index 2; with 3 stars
		// none.
		List<int> threeStarInfor = DataPool.GetLevelThreeStarScore(level);
		switch(m_GameResult.StarCount)			// 根据得到的星星数播放动画
		{
		case 1:
			m_WinAnim.Play("1xing");			// 1 Star
			m_StarScore[1].gameObject.SetActive(true);
			m_StarScore[2].gameObject.SetActive(true);
			m_StarScore[1].text = threeStarInfor[1].ToString();
			m_StarScore[2].text = threeStarInfor[2].ToString();
			m_WinSprite.spriteName ="win_Success";
			break;
		case 2:
			m_WinAnim.Play("2xing");			// 2 Star
			m_StarScore[2].gameObject.SetActive(true);
			m_StarScore[2].text = threeStarInfor[2].ToString();
			m_WinSprite.spriteName ="win_Great";
			break;
		case 3:
			m_WinAnim.Play("3xing");			// 3 Star
			m_WinSprite.spriteName ="win_Perfect";
			break;
		// Any other star count still shows the table and score, but with no animation or sprite
		// change.
		default:
			Game.LogError("Why Star != 1 2 3");
			break;
		}
		
		m_Score.text=m_GameResult.Score.ToString();	// 设置分数信息
	}
	
	/// <summary>
	/// Shows the lose box with the extra-time price text and counts this showing in PlayerPrefs.
	/// </summary>
	public void DoShowFailure()
	{
		HideAll();
		m_LoseBox.SetActive(true);
		
		m_CostBuy.text = string.Format(Game.Globalization.GetWord(LanguageIDDefine.BuyExtraTimes),BallGameDefine.BuyExtraTimesCount);
		// A missing key is first set to 0, so after the first failure the stored count is 1, after
		// the second 2.
		if(!PlayerPrefs.HasKey(BallGameDefine.BuyTimesShuangWan))
		{
			PlayerPrefs.SetInt(BallGameDefine.BuyTimesShuangWan, 0);
		}
		PlayerPrefs.SetInt(BallGameDefine.BuyTimesShuangWan, PlayerPrefs.GetInt(BallGameDefine.BuyTimesShuangWan)+1);
	}
	
	public void DoShowQuitConfirm()
	{
		HideAll();
		m_QuitConfirm.SetActive(true);
	}
	
	/// <summary>
	/// Handler for BallGameFailureAnimDownFinished; plays the Failure state on the failure animator
	/// once the drop-in ends.
	/// </summary>
	public void OnFailureAnimDownFinished(EventDefine ed, object[] args)
	{
		m_FailureAnim.Play("Failure");
	}
	
	/// <summary>
	/// Reveals the continue and retry buttons on the win table.
	/// </summary>
	public void OnSuccessAnimFinished(EventDefine ed, object[] args)
	{
		m_GoOnBtn.SetActive(true);
		m_RetryBtn.SetActive(true);
	}
	
	/// <summary>
	/// Destroys this widget before telling BallGameManager to quit the game.
	/// </summary>
	private void OnCloseBtnClicked(GameObject go)
	{
		GameObject.DestroyImmediate (this.gameObject);
		BallGameManager.Instance.GameQuit();
	}
	
	private void OnRetryBtnClicked(GameObject go)
	{
		// With no lives left, this widget stays open under the add-life widget; otherwise the game
		// restarts and this widget is destroyed.
		if(Game.DataPool.mLifeManager.GetLife()<=0)
		{
			AddLifeWidget obj = Game.UIManager.ShowWidget(UINames.AddLifeWidget) as AddLifeWidget;
			obj.Init();
		}
		else
		{
			BallGameManager.Instance.RetryHandler();
			GameObject.DestroyImmediate (this.gameObject);
		}
	}
	
	/// <summary>
	/// Three-way fallback for buying extra time: use an owned add-times prop; else, if diamonds
	/// cover its price, offer the prop shop; else open the emergency gift bag.
	/// </summary>
	private void OnBuyTimesClicked(GameObject go)
	{
		// Spends one prop, adds BuyExtraTimesCount to the level, brings back the in-game menu
		// button and music, then removes this screen so play resumes.
		if(Game.DataPool.GetPropsCountByType(BallGamePropsType.Props_AddTimes)>0)
		{
			Game.DataPool.UseProps(BallGamePropsType.Props_AddTimes);
			BallGameManager.Instance.DataPool.BuyExtraTimes(BallGameDefine.BuyExtraTimesCount);
			BallGameManager.Instance.mBallWin.m_MenuBtn.SetActive(true);
			Game.Audio.PlayMusic(BallGameDefine.SoundName.Music_Game.ToString(), 1.0f, BallGameDefine.InGameSound);
			GameObject.DestroyImmediate (this.gameObject);
			
		}else if(Game.DataPool.DiamondCount>=DataPool.GetDiamondPriceOfProps(BallGamePropsType.Props_AddTimes))
		{
			// The prop shop item is parented under the widget root and reset to zero position and
			// unit scale, so it appears centred and unscaled.
			GameObject obj = Game.UIManager.ShowUIItem(UINames.PropShopBox);
			obj.transform.parent = Game.GameConfig.m_WidgetRoot;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.GetComponent<PropShopBox>().Init(PropShopBox.BuyType.Useless_BuyTimes);
		}else
		{
			// The current widget is closed through UIManager before the gift bag widget opens with
			// the ShuangWan bag type.
			Game.UIManager.CloseWidget();
			GiftBagWidget obj = Game.UIManager.ShowWidget(UINames.GiftBagWidget) as GiftBagWidget;
			obj.Init(GiftBagWidget.GiftBagType.Android_ShuangWanBag);
		}
	}
	
	/// <summary>
	/// Declining extra time records the level as failed in analytics and swaps the lose box for the
	/// lose animation; the widget stays alive.
	/// </summary>
	private void OnCancelCliced(GameObject go)
	{
		int levelId = BallGameManager.Instance.DataPool.LevelID;
		// 关卡完成统计(failed)
		AnalyticsManager.Instance.RecordLevelFailed(levelId.ToString());
		AnalyticsManager.Instance.RecordEventWithArgsAndValue
			(AnalyticsDefine.EventDefine.ClearanceFailure.GetHashCode().ToString(),new System.Collections.Generic.Dictionary<string, string>(),levelId);
		m_LoseAnim.SetActive(true);
		m_LoseBox.SetActive(false);
	}
	
	/// <summary>
	/// Leaves for the map with isGameQuitWithGoOn set false, while OnGoOnBtnClicked sets it true
	/// before the same GameQuit call.
	/// </summary>
	private void OnGoMapBtnClicked(GameObject go)
	{
		GameObject.DestroyImmediate (this.gameObject);
		Game.DataPool.mLevelDataManager.isGameQuitWithGoOn = false;
		BallGameManager.Instance.GameQuit();
	}
	
	private void OnGoOnBtnClicked(GameObject go)
	{
		Game.DataPool.mLevelDataManager.isGameQuitWithGoOn = true;
		BallGameManager.Instance.GameQuit();
	}
	
	/// <summary>
	/// Removes the two event handlers registered in Start, so the event system no longer calls into
	/// this widget once it is gone.
	/// </summary>
	public void OnDestroy()
	{
		Game.Event.UnregisterEventHandler(EventDefine.BallGameWinAnimFinished, OnWinAnimPlayFinished);
		Game.Event.UnregisterEventHandler(EventDefine.BallGameFailureAnimDownFinished, OnFailureAnimDownFinished);
	}
	
	/// <summary>
	/// Sets the share credentials and target link, writes the Share1 texture as JPG bytes to
	/// Share.png in persistent storage, and shares that file path.
	/// </summary>
	private void OnShareBtnClicked(GameObject go)
	{
		Social.SetWechatAppIdAndSecret(BallGameDefine.WeChatAppKey,BallGameDefine.WeChatAppSecret);
		Social.SetTargetUrl(BallGameDefine.WeChatTargetUrl);
		Social.ShareDelegate shareDelegate = delegate(Platform platform, int stCode, string errorMsg) {
			// Status code 200 is logged as success; any other code is logged with its error
			// message.
			if (stCode == 200) {
				Debug.Log("Share Sucess");
			} else {
				Debug.Log("Share Error"+errorMsg);
			}};
		
		Texture2D tex = Game.Resource.LoadTexture("UITextures/Share1") as Texture2D;
		File.WriteAllBytes(Application.persistentDataPath + "/Share.png",tex.EncodeToJPG());
		
		Social.DirectShare(Platform.WEIXIN_CIRCLE, "", Application.persistentDataPath + "/Share.png", shareDelegate);
	}
	
	/// <summary>
	/// Confirms quitting mid-level: destroys the widget, records the level failure in analytics and
	/// has BallGameManager quit with a life lost.
	/// </summary>
	private void OnQuitSure(GameObject go)
	{
		GameObject.DestroyImmediate (this.gameObject);
		int levelId = BallGameManager.Instance.DataPool.LevelID;
		AnalyticsManager.Instance.RecordLevelFailed(levelId.ToString());
		AnalyticsManager.Instance.RecordEventWithArgsAndValue
			(AnalyticsDefine.EventDefine.ClearanceFailure.GetHashCode().ToString(),new System.Collections.Generic.Dictionary<string, string>(),levelId);
		BallGameManager.Instance.QuitAndLoseLife();
	}
	
	/// <summary>
	/// Cancelling the quit only removes this dialog.
	/// </summary>
	private void OnQuitCancel(GameObject go)
	{
		GameObject.DestroyImmediate (this.gameObject);
	}
}
