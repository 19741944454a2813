/*
 * Declares the contract for recording play analytics: player identity, channel, button counts,
 * named events, item gains, currency flow, purchases, use, sales, levels, screen navigation, page
 * views and player level. Every method returns a bool for whether the record was taken. The
 * interface holds no state. Begin and end calls for levels and pages are tied together only by the
 * string each call passes.
 */
using UnityEngine;
using System.Collections.Generic;

public interface AnalyticsInterface
{
    #region 玩家
    /// <summary>
    /// 数据统计的参数初始化以及玩家创建of的时
    /// </summary>
    bool RecordUserData_ByString(string uid, string provider);
    
		/// <summary>
		/// Records the user data.
		/// </summary>
		/// <returns><c>true</c>, if user data was recorded, <c>false</c> otherwise.</returns>
		/// <param name="uid">玩家的ID</param>
		/// <param name="level">玩家的等级</param>
		/// <param name="sex">0代表男 1代表女</param>
		/// <param name="gems">玩家的钻石数</param>
		/// <param name="golds">玩家的金币数</param>
		/// <param name="name">玩家的名字</param>
    bool RecordUserData(long uid, int level, int sex, int gems, int golds, string name);
			
    #endregion
    #region 渠道
    bool RecordChannel(BallGameDefine.ChannelEnum channel);
    #endregion
    #region 行为
    /// <summary>
    /// 计数型
    /// </summary>
    bool RecordBtn(string btnName, int times);
    #endregion
    #region 事件
    bool RecordEvent(string eventName);

    /// <summary>
    /// 录入某分类的合计数
    /// </summary>
    bool RecordEventWithTypeArg(string eventName, string typeArg);
    /// <summary>
    /// Each dictionary entry is one named parameter of the event, and its value must already be a
    /// string.
    /// </summary>
    bool RecordEventWithArgs(string eventName, Dictionary<string, string> args);
    /// <summary>
    /// Same as the dictionary form, plus one integer value sent with the event.
    /// </summary>
    bool RecordEventWithArgsAndValue(string eventName, Dictionary<string, string> argDic, int value); 
    #endregion
    #region 道具
    /// <summary>
    /// 获得
    /// </summary>
    bool RecordGain(AnalyticsTool.PropsType type, long elementGUID, int num, AnalyticsTool.RewardSource source);
    #endregion
    #region 虚拟货币
    /// <summary>
    /// 虚拟货币消费
    /// </summary>
    /// <param name="consumeType">删除的钱的类型</param>
    /// <param name="num">数量</param>
    /// <param name="source">消费的乱七八糟的东西</param>
    bool RecordCapitalConsume(AnalyticsTool.Financial consumeType, int num, AnalyticsTool.RewardSource source = 0);
    /// <summary>
    /// A default of 0 selects whichever RewardSource member has the value 0, so callers may leave
    /// the source out.
    /// </summary>
    bool RecordCapitalIncrease(AnalyticsTool.Financial rewardType, int num, AnalyticsTool.RewardSource source = 0);
    #endregion
    #region 购买
    /// <summary>
    /// resume names the currency spent and resumeNum its amount, while buyNum counts the items
    /// bought.
    /// </summary>
    bool RecordBuy(AnalyticsTool.PropsType type, long elementGUID, AnalyticsTool.Financial resume, int buyNum, int resumeNum);
    #endregion
    #region 使用
    /// <summary>
    /// Unlike the other item records, price is a double and no element id is passed.
    /// </summary>
    bool RecordUse(AnalyticsTool.PropsType type, int useNum, double price);
    #endregion
    #region 出售
    bool RecordSell(AnalyticsTool.PropsType type, long elementGUID, AnalyticsTool.Financial got, int sellNum, int gotNum);
    #endregion
    #region 关卡

    /// <summary>
    /// Begin's parameter is levelID but the finish and failed calls take levelName, so a begin
    /// matches its end only if the caller passes the same string.
    /// </summary>
    bool RecordLevelBegin(string levelID);
    bool RecordLevelFinish(string levelName);
    bool RecordLevelFailed(string levelName);
    #endregion
    #region 功能跳转
    bool RecordFunctionJump(string lastFun, string curFun);
    #endregion
    #region 页面浏览
    bool RecordPageBegin(string pageName);
    bool RecordPageEnd(string pageName);
    #endregion
    #region 玩家等级
    /// <summary>
    /// The level is passed as a string here, unlike the int level in RecordUserData.
    /// </summary>
    bool RecordPlayerLevel(string playerLevel);
    #endregion
}
