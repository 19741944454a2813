/*
 * Collects the game's shared enumerations under several namespaces: social platforms, UI screen
 * names, languages, level goals and icons, ball, barrier and block kinds, visual effects, props,
 * save causes, table loading and event ids. Members without explicit values count up from 0 in
 * declaration order, so inserting a member renumbers every one after it. Several enums keep the
 * same order or the same numbers as another enum, noted where they occur. Changing one side of
 * such a pair breaks the match.
 */
using System;
using UnityEngine;

/// <summary>
/// SINA is 0 and YIXIN_CIRCLE is 10, but TWITTER is fixed at 12, so 11 is unused and INSTAGRAM
/// through TENCENT_WEIBO run from 13 to 16.
/// </summary>
public enum Platform
{
    SINA,	//新浪
    WEIXIN,	//微信好友
    WEIXIN_CIRCLE,	//微信朋友圈
    QQ,	//QQ
    QZONE,	//QQ空间
    RENREN,	//人人网
    DOUBAN,	//豆瓣
    LAIWANG,	//来往好友
    LAIWANG_CIRCLE,	//来往动态
    YIXIN,	//易信好友
    YIXIN_CIRCLE,	//易信动态
    TWITTER = 12,	//Twitter
    INSTAGRAM,	//Instagram
    SMS,	//SMS短信
    EMAIL,	//Email
    TENCENT_WEIBO,	//腾讯微博
}
/// <summary>
/// NONE is 0 and the rest number on from 1, so MessageBox_Confirm is 1 and BuyConfirm is 29.
/// </summary>
public enum UINames
{
    NONE = 0,
    MessageBox_Confirm,
    MessageBox_Waiting,
    MessageBox_Warning,
    MessageBox_Notice,
    BallGameLevel,
    ClearingWidget,
    BallGameSOS,
    ShopWidget,
    Helpwidget,
    SettingWidget,
    Timewidget,
    PropWidget,
    Loadingwidget,
    FBPicWidget,
    GoalWidget,
    GuideWidget,
    BagWidget,
    AddLifeWidget,
    GiftBagWidget,
    AboutWidget,
    StartWindow,
    MapWindow,
    GameWindow,
    MapRegion,
    BagCell,
    PropShopCell,
    PropShopBox,
    GainShow,
    BuyConfirm,
}

namespace Framework.Globalization
{
    /// <summary>
    /// Values start at 1, so default(LanguageType), which is 0, names no language.
    /// </summary>
    [Serializable]
    public enum LanguageType
    {
        Chinese = 1,
        English = 2,
    }
}

namespace BallGame
{
    public enum AimSpriteName
    {
        icon_qiu,
        icon_xue,
        icon_ren,
        icon_wu
    }
}

namespace Framework.UI
{
    public enum BoxType
    {
        ConfirmBox,
        NoticeBox,
        PayBox,
        LoadingBox
    }
}
namespace BallGame
{
    public enum BallGameBoxType
    {
        Success,
        Fail
    }

    /// <summary>
    /// Rewards start at 1, and 0 is not a named reward.
    /// </summary>
    public enum BallGameDrapReward
    {
        Gem = 1,
        Gold = 2,
        Magic = 3,
        Exp = 4,
        MagicChip = 5,
    }
    /// <summary>
    /// Has the same seven positions as BallGameType, so each goal and its icon share a value. For
    /// example, KillAllJelly and icon_pudding are both 3.
    /// </summary>
    public enum BallGameTypeIcon
    {
        None,
        icon_ball,
        icon_ice,
        icon_pudding,
        icon_iceball,
        icon_glass,
        icon_timeball
    }
    public enum BallGameType
    {
        None,
        KillNBalls,
        KillAllIceCube,
        KillAllJelly,
        KillNIceBall,
        KillAllGlassBall,
        KillAllTimeBall
    }
    public enum BallGameGuideStep
    {
        None,
        BeingInit,
        ShowBallMask,
        OnShowGuideHand,
        OnGuideBallSaved,
        OnGuideCreateSpecialBall,
        OnGuideFinished,
    }
    public enum BallGameStatus
    {
        UnKnown,
        NoTimes,
        GiveUp,
        TimeBallFailure,
        GameWin
    }
    public enum BallType
    {
        None,
        General,
        Cross,
        Bomb,
        Glass,
        ColorBall,
        IceBall,
        FireBall,
        TimeBall
    }

    public enum BarrierType
    {
        None,
        CrossBarrier,
        StoneBarrier,
        IronBarrier,
    }
    public enum CrossBallType
    {
        None,
        LittleCross,
        BigCross,
    }
    /// <summary>
    /// Barrier_n has the value n, and End follows Barrier_14 at 15.
    /// </summary>
    public enum BarrierIcon
    {
        None,
        Barrier_1,
        Barrier_2,
        Barrier_3,
        Barrier_4,
        Barrier_5,
        Barrier_6,
        Barrier_7,
        Barrier_8,
        Barrier_9,
        Barrier_10,
        Barrier_11,
        Barrier_12,
        Barrier_13,
        Barrier_14,
        End,
    }
   
    /// <summary>
    /// Values 0 to 5 match ObjectColor and JellyIcon colour for colour, from green at 1 through
    /// purple at 5.
    /// </summary>
    public enum BallIcon 
    {
        None,
        ball_green,
        ball_red,
        ball_blue,
        ball_yellow,
        ball_purple,
    }
    /// <summary>
    /// Values run opposite to the names and equal those of IceType: icon_snow3 is 1 like
    /// OneTimeBroke, and icon_snow1 is 3 like ThreeTimeBroke.
    /// </summary>
    public enum IceIcon
    {
  
        icon_snow3 = 1,
        icon_snow2 = 2,
        icon_snow1 = 3
    }
    public enum JellyIcon
    {
 
        jelly_green = 1,
        jelly_red = 2,
        jelly_blue = 3,
        jelly_yellow = 4,
        jelly_purple = 5
    }
    /// <summary>
    /// Also reversed: icon_bball3 is 1, the value of IceBallType.OneTime, and icon_bball1 is 3, the
    /// value of ThreeTime.
    /// </summary>
    public enum IceBallIcon
    {
        icon_bball1 = 3,
        icon_bball2 = 2,
        icon_bball3 = 1
    }
    public enum FireBallIcon
    {
        icon_fire 
    }
    public enum GlassBallIcon
    {
        bottle = 1
    }
    public enum BallObjectStatus
    {
        None,
        Normal,
        Selected,
        HighLight,
        Guide,
        Twinkle,
        TwinkleAndSave,
        Saving
    }
    /// <summary>
    /// Begin (0) and End (25) bracket the real effects, which hold the values 1 to 24.
    /// </summary>
    public enum EffectType
    {
        Begin,
        BlastEffect,
        LittleCrossEffect,
        BigCrossEffect,
        StarEffect,
        BallSuccessBoxBGEffect,
        BombEffect,
        TipsEffect,
        TwinkleEffect,
        IceBrokenEffect,
        IceSavedEffect,
        IceBallSavedEffect,
        FireBallEffect,
        ShiZhiEffect,
        StoneBrokeEffect,
        SpriteFlyEndEffect,
        UsePropEffect,
        FireBallSavedEffect,
        RefreshPropEffect,
        AddTimePropEffect,
        ThreeSaveEffect,
        FourSaveEffect,
        FiveSaveEffect,
        ColorBallSaveEffect,
        SpecialBallTipEffect,
        End
    }
   public enum BallGamePropsAnims  //道具类型
    {
        Game_zhen,
        Game_shuazi,
        Game_chuizi
     
    }
    /// <summary>
    /// 0 is None. Pin, Brush and Hammer take -1 to -3 in the same order as the three
    /// BallGamePropsAnims members, while the other props are positive from 1 to 7.
    /// </summary>
    public enum BallGamePropsType  //道具类型
    {

        None = 0,
        Props_Pin = -1,
        Props_Brush = -2,
        Props_Hammer = -3,
        Props_Cross = 1,
        Props_Bomb = 2,
        Props_Color = 3,
        Props_Refresh = 4,
        Props_NewHammer = 5,
        Props_AddTimes = 6,
        Props_AddLife = 7,
    }
    public enum BallGameWallType  //墙的类型
    {
        NormalWalls = 1,
        MultiSpawnWalls = 2,
        GravityWalls = 3
    }
    public enum SaveCauseFactor
    {
        Unknown,
        Selected,
        OtherBall,
        LittleCrossBall,
        BigCrossBall,
        BombBall,
        ColorBall,
        SpecialBall,
        GeneralBall,
        JellyCube,
        AutoSave,
        NoTime,
        GlassDropDown,
        PropsPin,
        PropsHammer,
        PropsBrush,
        PropsNewHammer,
        General3Save
    }

    public enum BallMapObjType
    {
        Ice,
        Jelly,
        IceBall,
        FireBlock,
        FireBall,
        GlassBall,
        TimeBall,
        GeneralBall
    }
    /// <summary>
    /// Values do not follow BallMapObjType: FireBlock is 2 here but 3 there, so converting between
    /// them by number changes the kind.
    /// </summary>
    public enum BlockType
    {
        Ice,
        Jelly,
        FireBlock
    }

    public enum ObjectType
    {
        Ball,
        Block
    }
    public enum IceBallType
    { 
        None,
        OneTime,
        TwoTime,
        ThreeTime
    }
 
    public enum IceType
    {

        OneTimeBroke = 1,
        TwoTimeBroke = 2,
        ThreeTimeBroke = 3
    }
    public enum ObjectColor
    {
        None,
        Green,
        Red,
        Blue,
        Yellow,
        Purple
    }
    public enum SpecialBallTips
    {
        None,
        LittleCross,
        BigCross,
        BombBall,
        ColorBall
    }
}

#region Game
namespace Framework.Data
{
    public interface ITableOperate
    {
        bool LoadTable(System.Collections.Hashtable _tab);

        string GetInstanceFile();
    }
}
#endregion

namespace Framework.Event
{
    /// <summary>
    /// Ids count from 0 in declaration order, with Global_ChangeLanguage first and GiftBagOpend
    /// last at 13.
    /// </summary>
    public enum EventDefine
    {
        Global_ChangeLanguage,
        BallGameTimesUpdated,
        BallGameScoreChanged,
        PlaySelectEffect,
        BallGameResultWait,
        BallGameRefreshPropsCount,
        BallGameOnPropsUsed,
        BallGameWinAnimFinished,
        BallGameFailureAnimDownFinished,
        BallGameLifeChanged,
        DiamondCountChanged,
        FBDataReturn,
        BallGameQuitPropsMode,
        GiftBagOpend
    }
}
