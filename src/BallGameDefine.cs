/*
 * Gathers game-wide settings as statics of one class: enums for rewards, layers, sounds, payment
 * results and shop tabs, tuning numbers for ball movement, distances and timings, and fixed lists
 * of barrier names. Most values are static readonly and are set once when the type is first used.
 * isNeedTimeLimit, LimitLevel and ChannelShopTabIDBase can change at runtime. Static initializers
 * run in textual order, so ActiveHeight, NotNoticeLimit and the prefixed strings rely on fields
 * declared above them.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallGameDefine
{
    public enum RewardType
    {
        None = 0,
        Cross_Props = 1,
        Bomb_Props = 2,
        Color_Props = 3,
        Gems = 4,
    }

	public static bool isNeedTimeLimit = false;
	public static int LimitLevel = 100;

    /// <summary>
    /// Members start at 1, so default(HumanAnimType), which is 0, matches none of them.
    /// </summary>
    public enum HumanAnimType
    {
        lv = 1,
        tao = 2,
        lan = 3,
        huang = 4,
        zi = 5,
    }

    /// <summary>
    /// Values are Unity layer indices: 0 to 5 are Unity's built-in layers, and 8 and up are user
    /// layers whose names are set in the project.
    /// </summary>
    public enum GameObjectLayer
    {
        Default = 0,
        TransparentFX = 1,
        IgnoreRayCast = 2,
        Water = 4,
        UI = 5,
        NGUI = 8,
        Barrier = 9,
        Effect = 10,
        Scene = 11,
        BallGameBox = 12,
    }

    /// <summary>
    /// UnKnown is 0, so an unset ChannelEnum reads as UnKnown; ChannelName below selects value 11.
    /// </summary>
    public enum ChannelEnum
    {
        UnKnown = 0,

        App_Store = 1,

        Google_Play = 2,

        Baidu_91 = 3,

        TongBuTui = 4,

        Tencent = 5,

        Mobogenie = 6,

        ChinaMobile = 7,

        ChinaMobile_He = 8,

        ChinaMobile_MM = 9,

        ChinaUnicom_Wo = 10,

        ChinaTelecom_Pl = 11,
    }

    /// <summary>
    /// Values run from 0 to 29 without gaps; the twelve click sounds sit at 10 to 21, so
    /// Sound_Ball_Click_NN equals 9 plus NN, for example Click_05 is 14.
    /// </summary>
    public enum SoundName
    {
        Music_Background = 0,
        Music_Game = 1,
        Sound_Ball_Bomb = 2,
        Sound_Ball_Broken = 3,
        Sound_Ball_Ice_Broken = 4,
        Sound_Ball_Jelly_Click = 5,
        Sound_Ball_Jelly_Broken = 6,
        Sound_Ball_Lose = 7,
        Sound_Ball_Star = 8,
        Sound_Ball_Win = 9,
        Sound_Ball_Click_01 = 10,
        Sound_Ball_Click_02 = 11,
        Sound_Ball_Click_03 = 12,
        Sound_Ball_Click_04 = 13,
        Sound_Ball_Click_05 = 14,
        Sound_Ball_Click_06 = 15,
        Sound_Ball_Click_07 = 16,
        Sound_Ball_Click_08 = 17,
        Sound_Ball_Click_09 = 18,
        Sound_Ball_Click_10 = 19,
        Sound_Ball_Click_11 = 20,
        Sound_Ball_Click_12 = 21,
        Sound_Stone_Bomb = 22,
        Sound_Ball_Break_Bottle = 23,
        Sound_Props_Refresh = 24,
        Sound_Props_AddTime = 25,
        Sound_Props_NewHammer = 26,
        Sound_Ball_AddScore = 27,
        UI_Click = 28,
        Sound_Get_Props = 29,
    }

    public static readonly int CarrierCode = 3;
    public static readonly string GameName = string.Empty;
    public static readonly string ProviderName = string.Empty;
    public static readonly string ServerTel = string.Empty;
    /// <summary>
    /// None is the default 0, so a result that was never set is not read as Success.
    /// </summary>
    public enum CarrierPayRetCode
    {
        None = 0,
        Success = 1,
        Cancel = 2,
        Error = 3,
    }

    /// <summary>
    /// Props occupy 1 to 7, gift bags 8 to 10 and gem packs 11 to 14; the first three props share
    /// their numbers with RewardType's three props.
    /// </summary>
    public enum ShopTabItem
    {
        None = 0,
        Prop_Cross = 1,
        Prop_Bomb = 2,
        Prop_Color = 3,
        Prop_Refresh = 4,
        Prop_NewHammer = 5,
        Prop_AddTime = 6,
        Prop_AddLife = 7,
        GiftBag_NewPlayer = 8,
        GiftBag_ShuangWan = 9,
        GiftBag_Surprise = 10,
        Gem_20 = 11,
        Gem_50 = 12,
        Gem_100 = 13,
        Gem_200 = 14,
    }

    public static readonly string LoginNo = null;
    public static readonly string UMengAppKey = "YOUR_UMENG_APP_KEY";
    public static readonly string WeChatAppKey = "YOUR_WECHAT_APP_ID";
    public static readonly string WeChatAppSecret = "YOUR_WECHAT_APP_SECRET";
    public static readonly string WeChatTargetUrl = "share.example";
    public static readonly ChannelEnum ChannelName = ChannelEnum.ChinaTelecom_Pl;
    public static readonly float ScreenHeightMin = 960f;
    public static readonly float ScreenHeightMax = 1152f;
    public static readonly float ScreenWidth = 640f;
    /// <summary>
    /// Screen height scaled to the 640-unit ScreenWidth, keeping the aspect ratio: a 640 by 1136
    /// screen gives 1136, and a 1080 by 1920 screen gives about 1137.8. It is read once at type
    /// initialization and does not follow later resolution changes. It must stay below ScreenWidth
    /// so that ScreenWidth is already set when it is computed.
    /// </summary>
    public static readonly float ActiveHeight = ((float)Screen.height) / ((float)Screen.width) * ScreenWidth;

    public static readonly int PreLifeDiamondValue = 50; //购买一个生命默认消耗钻石数量

    public static readonly int BuyExtraTimesCost = 10; //默认额外购买五次钻石数量
    public static readonly int BuyExtraTimesCount = 5;

    /// <summary>
    /// Declared before every string that uses it; placed lower, it would still be null while those
    /// strings are built, and concatenation would treat it as empty.
    /// </summary>
    private static readonly string Prefix = "Com.MMBG";
    public static readonly string BallGameGuide = "GPT";
    /// <summary>
    /// BallGameGuide and LastEnterLevel leave out MID, so they are the same on every device.
    /// </summary>
    public static readonly string LastEnterLevel = (Prefix + "lel");
    /// <summary>
    /// MID is a property, so it can be used here regardless of order. Each string is built once
    /// from the identifier reported at that moment and then stays fixed for the run.
    /// </summary>
    public static readonly string LocalLevelData = Prefix + MID + "lll";

    public static readonly string LastLevel = Prefix + "l" + MID + "l";
    public static readonly string BallGamePropsCount = Prefix + "p" + MID + "c";
    public static readonly string NowLife = Prefix + "n" + MID + "l";
    public static readonly string LastDeadTime = Prefix + "l" + MID + "d";
    public static readonly string FirstPlayTime = Prefix + "ep" + MID + "t";
    public static readonly string DiamondCount = Prefix + "d" + MID + "c";

    /// <summary>
    /// LifeNumKey and LimitTimePrice end with MID instead of a trailing tag.
    /// </summary>
    public static readonly string LifeNumKey = Prefix + "ln" + MID;
    public static readonly string LastLostLifeKey = Prefix + "ll" + MID + "l";
    public static readonly string Android_NewPlayerGiftBag = Prefix + "adnp" + MID + "g";
    public static readonly string Android_ShuangWanGiftBag = Prefix + "adsw" + MID + "g";
    public static readonly string Android_SurpriseGiftBag = Prefix + "adsp" + MID + "gb";
    public static readonly string iOS_SurpriseGiftBag = Prefix + "iosp" + MID + "gb";
    public static readonly string BuyTimesShuangWan = Prefix + "bt" + MID + "sw";
    public static readonly string BuyTimesShuangWanTag = Prefix + "bt" + MID + "swt";
    public static readonly string NewPlayerGiftShowed = Prefix + "np" + MID + "gsd";
    public static readonly string LimitTimePrice = Prefix + "lmtp" + MID;
    public static readonly string LimitPriceNextLaunch = Prefix + "lpn" + MID + "l";

    /// <summary>
    /// Calls SystemInfo.deviceUniqueIdentifier on every read instead of caching it.
    /// </summary>
    public static string MID { get { return SystemInfo.deviceUniqueIdentifier; } }

    //用户默认携带道具数量
    public static readonly int DefaultCount = 50;
    public static readonly int GuidePreTimes = 1;
    public static readonly float AutoSaveFactor = 1.6f;
    public static readonly float GuideMaskTime = 1.5f;
    public static readonly float GuideMaskSecondStepTime = 1.5f;
    public static readonly float AutoSaveGravity = -19.62f;
    public static readonly int AutoSaveCountPreTimes = 8;
    public static readonly int BallSpeedFactor = 15;
    public static readonly int AutoSpeedFactor = 18;
    public static readonly float BezierFlyTime = 1f;
    public static readonly float BallSaveEachTime = 0.04f;
    public static readonly float BallOut_Bottom_Y = -50;
    public static readonly float BallOut_Top_Y = -10;
    public static readonly float BallOut_X = 4;
    public static readonly int MaxBlockRow = 7;//X
    public static readonly int MaxBlockColumn = 11;//Y
    /// <summary>
    /// A radius of 0.5 gives a ball a diameter of 1, the same as JellyIceWidth.
    /// </summary>
    public static readonly float BallRadius = 0.5f;
    public static readonly float JellyIceWidth = 1f;
    public static readonly float AutoSaveStartY = -19;
    public static readonly float IceSaveDistance = 1.33f;
    public static readonly float CheckSelectedDistanceBall = 1.2f;
    public static readonly float CheckSelectedDistanceBlock = 1.3f;
    public static readonly float MouseOutRangeDistance = 2f;
    public static readonly float NoCanSelectTimeOut = 4f;
    public static readonly float NoCanSelectTimeOut_MultiSpawnWalls = 7.0f;
    /// <summary>
    /// Computed from ActiveHeight in double and then cast to float. An ActiveHeight of 1136 gives
    /// (1136 - 2400) / 96, about -13.17, and the value stays negative until ActiveHeight reaches
    /// 2400.
    /// </summary>
    public static readonly float NotNoticeLimit = (float)((ActiveHeight - 2400) / (96d));
    public static readonly float NotNoticeLimitLeft = -3.2f;
    public static readonly float NotNoticeLimitRight = 3.2f;

    public static readonly float MaxTipsBallDis = 0.65f;
    public static readonly float MaxTipsCubeDis = 0.71f;
    public static readonly float MaxBallHideMenuDis = 0.25f;
    public static readonly float MaxBallHideTopBarDis = 0.24f;
    public static readonly float MaxFiredBallDisByFireBlock = 1f;
    public static readonly float MaxFiredBallDisByFireBall = 0.8f;
    public static readonly float MaxBallSavedFireBall = 0.5f;
    public static readonly float IceBrokeCDTime = 0.2f;
    public static readonly int StoneBarrierBreakTimes = 1;
    public static readonly float MultiWalls_Xoffset = 1.0502f;
    public static readonly float MultiWalls_Yoffset = 1.04f;
    public static readonly float MultiWalls_CreateDelay = 0.3f;
    public static readonly float NormalWalls_CreateDelay = 0;
    public static readonly float DelayDropOthers = 3f;

    public static readonly int MapWinGridHeight = 1162;
    public static readonly float InGameSound = 0.3f;

    public static readonly float BackGroundSound = 0.3f;

    public static readonly float NoTimeCheckSpecialBallTime = 0.75f;
    public static readonly float NoTimeCheckTime_GlassBallGame = 1.5f;

    /// <summary>
    /// Readonly fixes only the list reference, so items can still be added or removed at runtime.
    /// No barrier name appears in more than one of the three lists.
    /// </summary>
    public static readonly List<string> BarrierType_Cross = new List<string>()
    {
        "Barrier_1",
        "Barrier_2",
        "Barrier_3",
        "Barrier_4",
        "Barrier_5",
    };

    /// <summary>
    /// Barrier_14 falls outside the numeric run but belongs to this group.
    /// </summary>
    public static readonly List<string> BarrierType_Stone = new List<string>()
    {
        "Barrier_6",
        "Barrier_7",
        "Barrier_8",
        "Barrier_9",
        "Barrier_14",
    };

    public static readonly List<string> BarrierType_Iron = new List<string>()
    {
        "Barrier_10",
        "Barrier_11",
        "Barrier_12",
        "Barrier_13"
    };

    /// <summary>
    /// Holds twelve entries, one position for each ChannelEnum value from 0 to 11; position 11, the
    /// value of ChannelName, holds 200.
    /// </summary>
    public static int[] ChannelShopTabIDBase = new int[] { -1, 100 ,
                                                           -1, -1, -1, -1, -1, -1,
                                                            0, 0, 0, 200};
}
