/*
 * Defines the contract every analytics back end implements, plus shared enums and name tables.
 * AnalyticsManager calls these abstract methods by name through reflection. Each Record* method
 * here must therefore keep the same name as a RecordType member and the same parameter order as
 * the manager's argument array.
 */
using System.Collections.Generic;


public abstract class AnalyticsTool: AnalyticsInterface {
	/// <summary>
	/// Twelve entries, with index 0 holding UnKnown.
	/// </summary>
	public string[] ChannelName = 
		new string[] {
		"UnKnown", "App_Store", "Google_Play", "Baidu_91", "TongBuTui", "Tencent",
		"Mobogenie", "ChinaMobile", "ChinaMobile_He", "ChinaMobile_MM", 
		"ChinaUnicom_Wo", "ChinaTelecom_Pl"
	};
	
	/// <summary>
	/// The UMeng tool converts these to its bonus source by integer value, so inserting a member
	/// shifts the mapping of every later one.
	/// </summary>
	public enum RewardSource {
		Unknown,
		System,
		VideoADs,
		OfferW,
		IAP,
		Facebook,
	}
	
	/// <summary>
	/// Underlying values are None 0, Cross_Props 1, Bomb_Props 2, Color_Props 3 and Gem 4. The
	/// UMeng tool sends these numbers as item ids, so reordering the members changes the reported
	/// ids.
	/// </summary>
	public enum PropsType {
		None,
		
		//Normal
		Cross_Props,
		Bomb_Props,
		Color_Props,
		
		//Diamond
		Gem,
	}
	
	public enum Financial {
		Unknown,
		RMB,               //充值、购买 
		Gem,
		Money,
		Magic,
	};
	
	/// <summary>
	/// Four entries, with index 0 holding Unknown.
	/// </summary>
	public string[] ElementName = new string[] { "Unknown", "Plant", "Decor", "Actor" };


	protected AnalyticsTool() {}
	public abstract bool Init();

	public abstract bool RecordUserData_ByString(string uid, string provider);
	public abstract bool RecordUserData(long uid, int level, int sex, int gems, int golds, string name);
	public abstract bool RecordChannel(BallGameDefine.ChannelEnum channel);
	
	public abstract bool RecordBtn(string btnName, int times);
	public abstract bool RecordEvent(string eventName);
	public abstract bool RecordEventWithTypeArg(string eventName, string typeArg);
	public abstract bool RecordEventWithArgs(string eventName, Dictionary<string, string> args);
	public abstract bool RecordEventWithArgsAndValue(string eventName, Dictionary<string, string> argDic, int value);
	
	public abstract bool RecordGain(PropsType type, long elementGUID, int num, RewardSource source);
	public abstract bool RecordCapitalConsume(Financial consumeType, int num, RewardSource source);
	public abstract bool RecordCapitalIncrease(Financial rewardType, int num, RewardSource source);
	
	public abstract bool RecordBuy(PropsType type, long elementGUID, Financial resume, int buyNum, int resumeNum);
	public abstract bool RecordSell(PropsType type, long elementGUID, Financial got, int sellNum, int gotNum);
	
	public abstract bool RecordLevelBegin(string levelID);
	public abstract bool RecordLevelFinish(string levelName);
	public abstract bool RecordLevelFailed(string levelName);
	public abstract bool RecordFunctionJump(string lastFun, string curFun);
	
	public abstract bool RecordPageBegin(string pageName);
	public abstract bool RecordPageEnd(string pageName);
	
	public abstract bool RecordPlayerLevel(string playerLevel);
	public abstract bool RecordUse(PropsType type, int useNum, double price);
}
