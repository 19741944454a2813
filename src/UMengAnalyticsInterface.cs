/*
 * Implements AnalyticsTool on top of the Umeng SDK. Init starts the SDK with the app key and the
 * channel number. Some Record* overrides forward events, sign-ins, item bonuses, purchases, item
 * use and level progress to Umeng.Analytics or Umeng.GA; the others send nothing. Every override
 * returns true, so AnalyticsManager reports success whenever this tool is registered.
 */
using UnityEngine;
using System.Collections.Generic;

public class UMengAnalyticsInterface: AnalyticsTool {
	/// <summary>
	/// Numbered from 1, so LevelComplete is 17.
	/// </summary>
	public enum SupportEvent {
		Start = 1,
		StartGame,
		LastLevel,
		Use_Props_Cross,
		Use_Props_Bomb,
		Use_Props_Color,
		Remain_Props_Cross,
		Remain_Props_Bomb,
		Remain_Props_Color,
		Remain_Gems,
		GameWin,
		GameLose,
		UserLevel,
		MaxLevel,
		DiamondCount,
		MID,
		LevelComplete,
	}
	
	public UMengAnalyticsInterface () {}
	
	public override bool Init() {
		// The channel id is the integer value of BallGameDefine.ChannelName, written as a decimal
		// string.
		Umeng.Analytics.StartWithAppKeyAndChannelId(BallGameDefine.UMengAppKey, ((int)(BallGameDefine.ChannelName)).ToString());
        Umeng.Analytics.UpdateOnlineConfig();
		Umeng.Analytics.SetLogEnabled(false);
		return true;
	}
	
	public override bool RecordUserData_ByString(string uid , string provider) {
		// A null or empty provider uses the one-argument sign-in.
		if(string.IsNullOrEmpty(provider)){
			Umeng.GA.ProfileSignIn(uid);
		} else {
			Umeng.GA.ProfileSignIn(uid, provider);
		}
		return true;
	}
	public override bool RecordUserData(long uid, int level, int sex, int gems, int golds, string name) {
		return true;
	}
	
	public override bool RecordChannel(BallGameDefine.ChannelEnum channel) {
		return true;
	}
	
	public override bool RecordBtn(string btnName, int times) {
		return true;
	}
	
	public override bool RecordEvent(string eventName) {
		Umeng.Analytics.Event(eventName);
		return true;
	}
	
	public override bool RecordEventWithTypeArg(string eventName, string typeArg) {
		Umeng.Analytics.Event(eventName, typeArg);
		return true;
	}
	
	public override bool RecordEventWithArgs(string eventName, Dictionary<string, string> args) {
		Umeng.Analytics.Event(eventName, args);
		return true;
	}
	
	public override bool RecordEventWithArgsAndValue(string eventName, Dictionary<string, string> argDic, int value) {
		Umeng.Analytics.Event(eventName, argDic, value);
		return true;
	}
	
	public override bool RecordGain(PropsType type, long elementGUID, int num, RewardSource source) {
		Game.LogError("Gain");
		// Reports the bonus twice: once under the numeric type id and once under the enum name, so
		// Bomb_Props gives "2" and "Bomb_Props". The source is converted by integer value.
		Umeng.GA.Bonus(((int)type).ToString(), num, 1.0, (Umeng.GA.BonusSource)source);
		Umeng.GA.Bonus(type.ToString(), num, 1.0, (Umeng.GA.BonusSource)source);
		return true;
	}
	
	public override bool RecordCapitalConsume(Financial consumeType, int num, RewardSource source) {
		return true;
	}
	
	public override bool RecordCapitalIncrease(Financial increaseType, int num, RewardSource source) {
		return true;
	}
	
	
	public override bool RecordBuy(PropsType type, long elementGUID, Financial resume, int buyNum, int resumeNum) {
		// Sends a per-unit price: 10 spent on 4 items gives 2.5. With buyNum 0, the double
		// division yields infinity or NaN instead of throwing.
		Umeng.GA.Buy(((int)type).ToString(), buyNum, (double)resumeNum / buyNum);
		return true;
	}
	public override bool RecordUse(PropsType type, int useNum, double price) {
		Umeng.GA.Use(((int)type).ToString(), useNum, price);
		return true;
	}
	
	public override bool RecordSell(PropsType type, long elementGUID, Financial got, int sellNum, int gotNum) {
		return true;
	}
	
	
	public override bool RecordLevelBegin(string levelID) {
		Umeng.GA.StartLevel(levelID);
		return true;
	}
	public override bool RecordLevelFinish(string levelName) {
		Umeng.GA.FinishLevel(levelName);
		return true;
	}
	public override bool RecordLevelFailed (string levelName){
		Umeng.GA.FailLevel(levelName);
		return true;
	}
	public override bool RecordFunctionJump (string lastFun, string curFun){
		return true;
	}
	
	public override bool RecordPageBegin(string pageName) {
		return true;
	}
	public override bool RecordPageEnd(string pageName){
		return true;
	}
	
	public override bool RecordPlayerLevel(string playerLevel){
		// The level string must parse as an int: "12" sets level 12, and anything non-numeric
		// throws FormatException.
		Umeng.GA.SetUserLevel (int.Parse (playerLevel));
		return true;
	}
} 
