/*
 * Holds a single persistent Game object that owns the managers. It exposes them through static
 * properties that each go through Instance, so the first access finds or creates the object. Awake
 * registers the instance and initializes the data pool and audio, and Start shows the start
 * window. Update ticks events and lives, and routes the Escape key to an Android exit dialog whose
 * reply may quit the application.
 */
using UnityEngine;
using System.Collections;
using Framework.Data;
using System.Collections.Generic;

using BallGame;

using Framework.Resource;
using Framework.Event;
using Framework.Audio;

public class Game : MonoBehaviour
{
	//private
	private ResourceManager		m_ResourceManager = new ResourceManager();
	private EventManager        m_EventManager = new EventManager();
	private DataTable			m_DataTable = new DataTable();
	private Framework.Globalization.GlobalizationManager m_Globalization = new Framework.Globalization.GlobalizationManager();
	private Framework.UI.UIManager 		m_UIManager = new Framework.UI.UIManager();
	private Framework.UI.BoxManager 		m_BoxManager = new Framework.UI.BoxManager();
	private DataPool 			m_DataPool = new DataPool();
	
	private AudioManager m_Audio = new AudioManager();
		
    //private static member
    private static Game         m_Instance = null;
	private static GameConfig	m_GameConfig = null;
	public	static GameConfig	GameConfig
	{
		get
		{
			if (m_GameConfig == null)
				m_GameConfig = GameObject.FindWithTag("GameConfig").GetComponent<GameConfig>();
			return m_GameConfig;
		}
	}
	
    /// <summary>
    /// 单件
    /// </summary>
    public static Game Instance
    {
        get
        {
			if (m_Instance == null)
			{
				// An existing Game in the scene is reused. Only when none exists is a new
				// persistent object made, and the start event and user data sent to analytics.
				m_Instance = FindObjectOfType(typeof(Game)) as Game;
				if (m_Instance==null)
				{
					GameObject obj = new GameObject("Game");
					DontDestroyOnLoad(obj);

					// AddComponent runs Awake at once, which sets m_Instance and calls Init.
					m_Instance = obj.AddComponent<Game>();
					
					AnalyticsManager.Instance.RecordEvent(((int)UMengAnalyticsInterface.SupportEvent.StartGame).ToString());
					AnalyticsManager.Instance.RecordUserData_ByString(BallGameDefine.MID, string.Empty);
				}
			}
			return m_Instance;
		}
	}
	
	public static ResourceManager	Resource
	{
		get
		{
			return  Instance.m_ResourceManager;	
		}
	}
	
	public static EventManager Event
	{
		get
		{
			return Instance.m_EventManager;	
		}
	}
	
	
	public static DataTable DataTable
	{
		get
		{
			return Instance.m_DataTable;	
		}	
	}
	
	public static Framework.Globalization.GlobalizationManager Globalization
	{
		get
		{
			return Instance.m_Globalization;	
		}	
	}
	
	public static Framework.UI.UIManager UIManager
	{
		get
		{
			return Instance.m_UIManager;	
		}	
	}
	
	public static Framework.UI.BoxManager BoxManger
	{
		get
		{
			return Instance.m_BoxManager;	
		}	
	}
	
	public static DataPool DataPool
	{
		get
		{
			return Instance.m_DataPool;	
		}	
	}
	
	public static AudioManager Audio
	{
		get
		{
			return Instance.m_Audio;	
		}	
	}
	
    void Awake()
    {
		// A Game placed in the scene registers itself here, so Instance finds it without creating
		// another.
		Game.m_Instance = this;
		DontDestroyOnLoad(this.gameObject);
		Init();
    }
	
	void Init()
	{
		m_DataPool.Init();
		Audio.Init();
		Audio.PlayMusic(BallGameDefine.SoundName.Music_Background.ToString(), 1.0f, BallGameDefine.BackGroundSound);
		Debug.LogError(Framework.Data.DataPool.GetPayGoodID(BallGameDefine.ShopTabItem.Prop_AddLife));
	}
	
    void Start()
    {
		ShowMainWin();
    }
	
	void ShowMainWin()
	{
		m_UIManager.ShowWindow(UINames.StartWindow);
	}
	
	bool isQuitConfirm = false;
	void Update()
	{
		// 系统更新管理
		if (m_EventManager!=null) m_EventManager.Update();
		if (DataPool != null && DataPool.mLifeManager != null)
		{
			DataPool.mLifeManager.Update();
		}
		
		// GetKey stays true while Escape is held, so the flag keeps the exit dialog from being
		// requested every frame. The coroutine clears it one second later.
		if(Input.GetKey(KeyCode.Escape) && !isQuitConfirm)
		{
			isQuitConfirm = true;
			//中国电信C3.1协议
			StartCoroutine(ShowChinaTelecomQuit());
			return;
		}
	}
	
	IEnumerator ShowChinaTelecomQuit()
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject curActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		// The Android activity replies by calling OnChinaTelecomQuitRet on this object by name.
		curActivity.Call("OnExitGame", this.gameObject.name, "OnChinaTelecomQuitRet");
		yield return new WaitForSeconds(1);
		isQuitConfirm = false;
	}
	
	void OnChinaTelecomQuitRet(string args)
	{
		// Only a reply of 1 quits; int.Parse throws on non-numeric text.
		if (int.Parse(args) == 1)
		{
			ConfirmQuit();	
		}
	}
	
	public void ConfirmQuit()
	{
		Application.Quit();
	}
	
	public void OnApplicationPause(bool isPause)
	{
		// Pausing and resuming are reported to Umeng analytics, with the app key and channel.
		if (isPause)
		{
			Umeng.Analytics.onPause();	
		}
		else
		{
			Umeng.Analytics.onResume(BallGameDefine.UMengAppKey, BallGameDefine.ChannelEnum.Mobogenie.ToString());
		}
	}
	
	void OnApplicationQuit()
	{
		Umeng.Analytics.onKillProcess();
	}
	
	void CancelQuit()
	{
	}
	
	void OnDestroy()
	{
		// The instance is cleared only if this is the registered one, so destroying a stray copy
		// keeps the live instance.
		if (Game.m_Instance == this)
        {
            Game.m_Instance = null;
        }
	}
	
	public static void Log(string str)
	{
	}
	
	public static void LogError(string str)
	{
		Debug.LogError(str);
	}
	
	public static void LogWarning(string str)
	{
		Debug.LogWarning(str);
	}
}
