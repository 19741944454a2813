/*
 * Holds the player's saved economy: the gem balance, the count of each power-up, and the level and
 * life managers that it initialises. Init loads everything from PlayerPrefs, and on a first run
 * (no level data saved) it first writes a fresh profile. Each change to gems or power-ups is saved
 * at once and also fires a game event, and some changes are reported to analytics. Static helpers
 * read level star thresholds and shop rows from DataTable, where each shop row ID is built from a
 * per-channel base plus an item offset.
 */
using BallGame;
using Framework.Life;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Data
{
    public class DataPool
    {
        public LevelDataManager mLevelDataManager = new LevelDataManager();
        public LifeManager mLifeManager = new LifeManager();
        public int DiamondCount
        {
            get
            {
                return _DiamondCount;
            }
            set
            {
                Game.Event.Fire(Event.EventDefine.DiamondCountChanged);
                // The analytics value is the new balance, not the amount of the change.
                AnalyticsManager.Instance.RecordEventWithArgsAndValue(((int)(UMengAnalyticsInterface.SupportEvent.DiamondCount)).ToString(), new Dictionary<string,string>(), value);
                _DiamondCount = value;
                // The balance is stored as an encoded string, and Init reads it back the same way
                // with deEncode and int.Parse.
                PlayerPrefs.SetString(BallGameDefine.DiamondCount, StringMyEncode.encode(_DiamondCount.ToString()));
            }
        }
        public int PlayCount;
        public Dictionary<BallGamePropsType, int> PropsCount = new Dictionary<BallGamePropsType, int>();

        private int _DiamondCount = 0;
        public bool isLimitPriceEnable = false;
        public DataPool()
        {
        }



        public void Init()
        {
            PlayCount = 0;
            // No LocalLevelData key means a first run; ResetData must come before
            // mLevelDataManager.Init, because it writes the empty level string that Init then
            // parses.
            if (!PlayerPrefs.HasKey(BallGameDefine.LocalLevelData))
            {
                ResetData();
            }
            mLevelDataManager.Init();
            mLifeManager.Init();

            InitPropsCount();

            if (!PlayerPrefs.HasKey(BallGameDefine.DiamondCount))
            {
                PlayerPrefs.SetString(BallGameDefine.DiamondCount, StringMyEncode.encode("0"));
            }
            // Throws if the stored text does not decode to an integer.
            _DiamondCount = int.Parse(StringMyEncode.deEncode(PlayerPrefs.GetString(BallGameDefine.DiamondCount)));

            if (PlayerPrefs.HasKey(BallGameDefine.LimitPriceNextLaunch))
            {
                // This key is deleted on every launch, so it only lasts until the next Init.
                PlayerPrefs.DeleteKey(BallGameDefine.LimitPriceNextLaunch);
            }
        }

        private void ResetData()
        {
            PlayerPrefs.DeleteKey(BallGameDefine.LastEnterLevel);
            PlayerPrefs.DeleteKey(BallGameDefine.LocalLevelData);
            PlayerPrefs.DeleteKey(BallGameDefine.LastLevel);
            PlayerPrefs.DeleteKey(BallGameDefine.DiamondCount);

            // An empty level string makes the level parser load no levels while still marking the
            // profile as created.
            PlayerPrefs.SetString(BallGameDefine.LocalLevelData, string.Empty);

            {
                PropsCount = new Dictionary<BallGamePropsType, int>();
                PropsCount.Add(BallGamePropsType.Props_Cross, 0);
                PropsCount.Add(BallGamePropsType.Props_Bomb, 0);
                PropsCount.Add(BallGamePropsType.Props_Color, 0);
                PropsCount.Add(BallGamePropsType.Props_Refresh, 0);
                PropsCount.Add(BallGamePropsType.Props_NewHammer, 0);
                PropsCount.Add(BallGamePropsType.Props_AddTimes, 0);
                PropsCount.Add(BallGamePropsType.Props_AddLife, 0);
                SavePropsInfor();
                // The zeros are already saved; clearing the dictionary lets InitPropsCount take
                // its load branch and Add each type again without hitting duplicate keys.
                PropsCount.Clear();
            }

            // A new profile starts with 20 gems, and Init's missing-key fallback of 0 is then
            // skipped.
            PlayerPrefs.SetString(BallGameDefine.DiamondCount, StringMyEncode.encode("20"));
        }

        private void InitPropsCount()
        {
            if (!PlayerPrefs.HasKey(BallGameDefine.BallGamePropsCount))
            {
                PropsCount = new Dictionary<BallGamePropsType, int>();
                PropsCount.Add(BallGamePropsType.Props_Cross, 0);
                PropsCount.Add(BallGamePropsType.Props_Bomb, 0);
                PropsCount.Add(BallGamePropsType.Props_Color, 0);
                PropsCount.Add(BallGamePropsType.Props_Refresh, 0);
                PropsCount.Add(BallGamePropsType.Props_NewHammer, 0);
                PropsCount.Add(BallGamePropsType.Props_AddTimes, 0);
                PropsCount.Add(BallGamePropsType.Props_AddLife, 0);
                SavePropsInfor();
            }
            else
            {
                string dataString = PlayerPrefs.GetString(BallGameDefine.BallGamePropsCount);
                dataString = StringMyEncode.deEncode(dataString);
                string[] dataArray = dataString.Split('|');
                // Field i-1 of the stored list maps to the type whose enum value is i, for i from
                // 1 to 7. Missing fields become 0, and negative stored counts are raised to 0; for
                // example, "2|-1" loads 2 and 0 and then 0 for the other five.
                for (int i = 1; i <= 7; i++)
                {
                    int num = 0;
                    if (dataArray.Length >= i)
                    {
                        num = int.Parse(dataArray[i - 1]);
                    }
                    if (num < 0)
                    {
                        num = 0;
                    }
                    // Add expects PropsCount to be empty here, so this method runs once per
                    // instance.
                    PropsCount.Add((BallGamePropsType)i, num);
                }
            }
        }

        public void IncreaseProps(Dictionary<BallGamePropsType, int> increaseInfor)
        {
            foreach (KeyValuePair<BallGamePropsType, int> pair in increaseInfor)
            {
                IncreaseProps(pair.Key, pair.Value);
            }
        }

        public void IncreaseProps(BallGamePropsType type, int increseNum)
        {
            // Negative amounts are treated as 0, so this method can never lower a count.
            if (increseNum < 0)
            {
                increseNum = 0;
            }

            UpdateProps(type, GetPropsCountByType(type) + increseNum);
        }

        public void UseProps(BallGamePropsType type)
        {
            // Indexes the dictionary directly, so the type must already be present; there is no
            // lower bound here, but InitPropsCount raises negatives to 0 on the next load.
            UpdateProps(type, PropsCount[type] - 1);
        }

        public void UpdateProps(BallGamePropsType type, int count)
        {
            if (!PropsCount.ContainsKey(type))
            {
                Game.LogError("Props Not Found");
                PropsCount.Add(type, 0);
            }

            AnalyticsTool.PropsType propType = AnalyticsTool.PropsType.None;
            UMengAnalyticsInterface.SupportEvent eventType = UMengAnalyticsInterface.SupportEvent.Start;
            // Only bomb and color power-ups are reported. A drop in count records one use, and the
            // remaining count is always sent as the event value.
            if (type == BallGamePropsType.Props_Bomb)
            {
                eventType = UMengAnalyticsInterface.SupportEvent.Remain_Props_Bomb;
                propType = AnalyticsTool.PropsType.Bomb_Props;
            }
            else if (type == BallGamePropsType.Props_Color)
            {
                eventType = UMengAnalyticsInterface.SupportEvent.Remain_Props_Color;
                propType = AnalyticsTool.PropsType.Color_Props;
            }
            if (propType != AnalyticsTool.PropsType.None)
            {
                if (PropsCount[type] > count)
                {
                    AnalyticsManager.Instance.RecordUse(propType, 1, 0);
                }

                AnalyticsManager.Instance.RecordEventWithArgsAndValue(((int)eventType).ToString()
                                                                  , new Dictionary<string, string>(), count);
            }


            PropsCount[type] = count;
            // The new count is written to memory before the refresh event fires, and it is saved
            // after.
            Game.Event.Fire(Framework.Event.EventDefine.BallGameRefreshPropsCount);
            SavePropsInfor();
        }

        public int GetPropsCountByType(BallGamePropsType type)
        {
            if (!PropsCount.ContainsKey(type))
            {
                Game.LogError("Props Not Found");
                PropsCount.Add(type, 0);
            }
            return PropsCount[type];
        }

        private void SavePropsInfor()
        {
            string dataString = string.Empty;
            foreach (KeyValuePair<BallGamePropsType, int> pair in PropsCount)
            {
                dataString += pair.Value.ToString() + "|";
            }
            // Strips the trailing separator, so {2,0,5} is stored as "2|0|5". The dictionary needs
            // at least one entry, because an empty string gives Substring a length of -1.
            dataString = dataString.Substring(0, dataString.Length - 1);
            PlayerPrefs.SetString(BallGameDefine.BallGamePropsCount, StringMyEncode.encode(dataString));
        }

        /// <summary>
        /// Returns the score thresholds for one, two and three stars, taken from indexes 0 to 2 of
        /// the level's row.
        /// </summary>
        public static List<int> GetLevelThreeStarScore(int levelID)
        {
            List<int> starScore = new List<int>();
            Tab_FubenCity Fuben = DataTable.GetFubenCityByID(levelID);
            starScore.Add(Fuben.GetScorebyIndex(0));
            starScore.Add(Fuben.GetScorebyIndex(1));
            starScore.Add(Fuben.GetScorebyIndex(2));
            return starScore;
        }

        public static int GetDiamondPriceOfProps(BallGame.BallGamePropsType propType)
        {
            Tab_Shop shopItem = GetShopTabByChannelID(BallGameDefine.ChannelName, (BallGameDefine.ShopTabItem)propType);
            if (shopItem != null)
            {
                return shopItem.PriceDiamond;
            }
            // When no shop row is found for the item, 9999 is returned as the price.
            return 9999;
        }

        public static Tab_Shop GetShopTab(BallGameDefine.ShopTabItem shopItem)
        {
            return GetShopTabByChannelID(BallGameDefine.ChannelName, shopItem);
        }

        public static Tab_Shop GetShopTabByChannelID(BallGameDefine.ChannelEnum channel, BallGameDefine.ShopTabItem shopTabItem)
        {
            // The row ID is the channel's base plus the item offset; for example, a base of 100
            // and item value 3 give row 103.
            int ID = BallGameDefine.ChannelShopTabIDBase[(int)channel] + (int)shopTabItem;
            Tab_Shop shopItem = DataTable.GetShopByID(ID);
            if (shopItem == null)
            {
                Game.LogError("No This ShopTab : " + channel + " -> " + shopTabItem);
                return null;
            }
            return shopItem;
        }

        public static string GetPayGoodID(BallGameDefine.ShopTabItem shopTabItem)
        {
            Tab_Shop shopItem = GetShopTab(shopTabItem);
            if (shopItem != null)
            {
                // Every '|' is removed from the pay code, so "A|B" becomes "AB".
                return shopItem.PayCode.Replace("|", string.Empty);
            }
            return string.Empty;
        }
    }
}
