/// <summary>
/// Maps text entries to fixed localization ids: goal texts sit in 10001 to 10010, with combined
/// goals from 10007; prop and widget texts sit in the 20000s; payment, life and gift-bag messages
/// sit in the 30000s. Every value is explicit, so member order does not matter.
/// </summary>
public enum LanguageIDDefine
{
    Prop_Color = 20005,
    Prop_Cross = 20001,
    Prop_Bomb = 20003,
    Aim_Ball = 10001,
    Aim_IceCube = 10002,
    Aim_Jelly = 10003,
    Aim_IceBall = 10004,
    Aim_Glass = 10005,
    Aim_TimeBall = 10006,
    Aim_IceCube_Jelly = 10007,
    Aim_Jelly_IceBall = 10008,
    Aim_IceCube_Jelly_IceBall = 10009,
    Aim_IceCube_IceBall = 10010,
    Rank_You = 20007,
    GoalWidgetTitle = 20017,
    LastFiveStep = 20018,
    BuyExtraTimes = 20021,
    ConfirmQuitText = 20022,
    IAPTryAgain = 30001,
    NoEnoughGem = 30002,
    LifeAlreadyFull = 30003,
    NewPlayerGiftBag = 30004,
    ShuangWanGiftBag = 30005,
    SurpriseGiftBag = 30006,
    CarrierIAPFailed = 30007

}
