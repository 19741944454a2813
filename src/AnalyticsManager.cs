/*
 * Fans each analytics call out to every registered tool through reflection. The singleton
 * constructor calls Init on a UMengAnalyticsInterface and registers it. Each public Record*
 * wrapper packs its parameters into an object array. Record then finds, on each tool, the method
 * whose name equals the RecordType member and invokes it with that array. The array is passed by
 * position, so the order of values in each wrapper must match the tool method's parameter order in
 * AnalyticsTool.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public class AnalyticsManager: AnalyticsInterface {
	/// <summary>
	/// Runs while the static m_Manager field is initialised. Instance field initialisers run before
	/// this body, so analyticsObserver already exists when AddAnalyticsObserver adds the UMeng
	/// tool.
	/// </summary>
	private AnalyticsManager() {
		Game.Log ("Init Analytics Manager");
		
		isSupportAnalytics = true;
		if(!isSupportAnalytics) {
			Game.LogError ("Not Support Analytices");
			return;
		} else {
			bool isUseUmeng = true;
			if(isUseUmeng) {
				UMengAnalyticsInterface umengInterface = new UMengAnalyticsInterface();
				umengInterface.Init ();
				AddAnalyticsObserver (umengInterface);
			}
		}
	}
	private bool isSupportAnalytics = true;
	/// <summary>
	/// Built eagerly when the type is first used. Instance only builds a new one if something has
	/// set this public field to null.
	/// </summary>
	public static AnalyticsManager m_Manager = new AnalyticsManager();
	public static AnalyticsManager Instance {
		get { 
			if(null == m_Manager) {
				Game.LogError("AnalyticsManager is Null");
				m_Manager = new AnalyticsManager();
			}
			return m_Manager; 
		}
	}
	
	public List<AnalyticsTool> analyticsObserver = new List<AnalyticsTool> ();
    /// <summary>
    /// Returns false only for a null tool. A duplicate tool is logged and not added, but the method
    /// still returns true.
    /// </summary>
    private bool AddAnalyticsObserver(AnalyticsTool analyticsTools) {
		if (null == analyticsTools) {
			return false;
		}
		if (null == analyticsObserver) {
			analyticsObserver = new List<AnalyticsTool>();
		}
		if(!analyticsObserver.Contains(analyticsTools)) {
			analyticsObserver.Add(analyticsTools);
		} else {
			Game.LogError(analyticsTools.GetType().ToString() + " is Exist in AnalyticsManager");
		}
		return true;
	}
	
	/// <summary>
	/// Record uses each member's name as a method name. Renaming a member or the matching
	/// AnalyticsTool method breaks dispatch for that call, which then only logs an error.
	/// </summary>
	public enum RecordType {
		RecordUserData,
		RecordUserData_ByString,
		RecordChannel,
		RecordBtn,
		RecordEvent,
		RecordEventWithTypeArg,
		RecordEventWithArgs,
		RecordEventWithArgsAndValue,
		
		RecordGain,
		RecordCapitalConsume,
		RecordCapitalIncrease,
		
		RecordUse,
		RecordBuy,
		RecordSell,
		
		RecordLevelBegin,
		RecordLevelFinish,
		RecordLevelFailed,
		
		RecordFunctionJump,
		
		RecordPageBegin,
		RecordPageEnd,
		
		RecordPlayerLevel,
	}
	/// <summary>
	/// Returns false when analytics is off or no tool is registered. A tool method with the right
	/// name but a different parameter count or types makes Invoke throw. An overloaded name makes
	/// GetMethod throw because the match is ambiguous.
	/// </summary>
	private bool Record(RecordType type, object[] args) {
		if(!isSupportAnalytics){
			Game.LogError ("Not Support Analytices");
			return false;
		}
		if(null == analyticsObserver || analyticsObserver.Count <= 0) {
			return false;
		}
		
		bool ret = false;
		foreach (AnalyticsTool tools in analyticsObserver) {
			MethodInfo method = tools.GetType().GetMethod(type.ToString());
			if(null != method) {
				object _retV = method.Invoke(tools, args);
				// Once ret is true it is never reset, so the result is an OR over all tools. For
				// example, tools returning false and then true give true.
				if(null != _retV && !ret) {
					ret = (bool) _retV;
				}
			} else {
				Game.LogError(tools.GetType().ToString() + " No This Function : " + type.ToString() + " Please Check and Confirm");
			}
		}
		return ret;
	}
	
	public bool RecordChannel(BallGameDefine.ChannelEnum channel) {
		object[] args = new object[]{channel};
		return Record(RecordType.RecordChannel, args);
	}
	
	/// <summary>
	/// With the default empty provider, the UMeng tool calls the one-argument sign-in.
	/// </summary>
	public bool RecordUserData_ByString(string uid , string provider = ""){
		object[] _Args = new object[] {uid, provider};
		return Record(RecordType.RecordUserData_ByString, _Args);
	}
	public bool RecordUserData(long uid, int level, int sex, int gems, int golds, string name){
		object[] _Args = new object[] {uid, level, sex, gems, golds, name};
		return Record(RecordType.RecordUserData, _Args);
	}
	
	public bool RecordBtn(string btnName, int times) {
		object[] _Args = new object[] {btnName, times};
		return Record(RecordType.RecordBtn, _Args);
	}
	
	public bool RecordEvent(string eventName) {
		object[] _Args = new object[] {eventName};
		return Record(RecordType.RecordEvent, _Args);
	}
	
	public bool RecordEventWithArgsAndValue(string eventName, Dictionary<string, string> argDic, int value) {
		object[] _Args = new object[] {eventName, argDic, value};
		return Record(RecordType.RecordEventWithArgsAndValue, _Args);
	}
	
	public bool RecordEventWithTypeArg(string eventName, string typeArg) {
		object[] _Args = new object[] {eventName, typeArg};
		return Record(RecordType.RecordEventWithTypeArg, _Args);
	}
	
	public bool RecordEventWithArgs(string eventName, Dictionary<string, string> args) {
		object[] _Args = new object[] {eventName, args};
		return Record(RecordType.RecordEventWithArgs, _Args);
	}
	
	/// <summary>
	/// An omitted source defaults to Unknown, which the UMeng tool converts to its own bonus source
	/// by integer value.
	/// </summary>
	public bool RecordGain(AnalyticsTool.PropsType type, long elementGUID, int num, AnalyticsTool.RewardSource source = AnalyticsTool.RewardSource.Unknown) {
		object[] _Args = new object[] {type, elementGUID, num, source};
		return Record(RecordType.RecordGain, _Args);
	}
	public bool RecordCapitalConsume(AnalyticsTool.Financial consumeType, int num, AnalyticsTool.RewardSource source = AnalyticsTool.RewardSource.Unknown) {
		object[] _Args = new object[] {consumeType, num, source};
		return Record(RecordType.RecordCapitalConsume, _Args);
	}
	public bool RecordCapitalIncrease(AnalyticsTool.Financial increaseType, int num, AnalyticsTool.RewardSource source = AnalyticsTool.RewardSource.Unknown) {
		object[] _Args = new object[] {increaseType, num, source};
		return Record(RecordType.RecordCapitalIncrease, _Args);
	}
	
	public bool RecordBuy(AnalyticsTool.PropsType type, long elementGUID, AnalyticsTool.Financial resume, int buyNum, int resumeNum) {
		object[] _Args = new object[] {type, elementGUID, resume, buyNum, resumeNum};
		return Record(RecordType.RecordBuy, _Args);
	}
	public bool RecordUse (AnalyticsTool.PropsType type, int useNum, double price) {
		object[] _Args = new object[] {type, useNum, price};
		return Record(RecordType.RecordUse, _Args);
	}
	public bool RecordSell(AnalyticsTool.PropsType type, long elementGUID, AnalyticsTool.Financial got, int sellNum, int gotNum) {
		object[] _Args = new object[] {type, elementGUID, got, sellNum, gotNum};
		return Record(RecordType.RecordSell, _Args);
	}
	
	public bool RecordLevelBegin(string levelID) {
		object[] _Args = new object[] {levelID};
		return Record(RecordType.RecordLevelBegin, _Args);
	}
	public bool RecordLevelFinish(string levelName) {
		object[] _Args = new object[] {levelName};
		return Record(RecordType.RecordLevelFinish, _Args);
	}
	public bool RecordLevelFailed (string levelName){
		object[] _Args = new object[] {levelName};
		return Record(RecordType.RecordLevelFailed, _Args);
	}
	public bool RecordFunctionJump (string lastFun, string curFun){
		object[] _Args = new object[] {lastFun, curFun};
		return Record(RecordType.RecordFunctionJump, _Args);
	}
	
	public bool RecordPageBegin(string pageName) {
		object[] _Args = new object[]{pageName};
		return Record(RecordType.RecordPageBegin, _Args);
	}
	public bool RecordPageEnd(string pageName){
		object[] _Args = new object[]{pageName};
		return Record(RecordType.RecordPageEnd, _Args);
	}
	
	public bool RecordPlayerLevel(string playerLevel){
		object[] _Args = new object[]{playerLevel};
		return Record(RecordType.RecordPlayerLevel, _Args);
	}
}
