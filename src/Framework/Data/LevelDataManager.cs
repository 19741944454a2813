/*
 * Tracks the star count for each completed level and the "last level", meaning the highest level
 * that is unlocked. Star counts are saved as an encoded list with one entry per completed level in
 * order, and the last level is saved under its own key. When a level is first completed with at
 * least one star, the last level moves up by one, capped at the size of the level table, and
 * progress events are sent to analytics. Static helpers map levels to areas and read the last
 * level that was entered.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Framework.Data
{
    public class LevelData
    {
        /// <summary>
        /// Star counts below 0 are set to 0 when the object is built.
        /// </summary>
        public LevelData(int _level, int _starCount)
        {
            level = _level;
            if (_starCount < 0)
            {
                _starCount = 0;
            }
            starCount = _starCount;
        }

        public void UpdateStar(int _starCount)
        {
            // Only a strictly higher, non-negative count is accepted; an equal or lower count is
            // logged and ignored.
            if (_starCount <= starCount || _starCount < 0)
            {

                Game.LogError("StarCount Error : " + _starCount);
                return;
            }
            starCount = _starCount;
        }

        public int level
        {
            get;
            private set;
        }

        public int starCount
        {
            get;
            private set;
        }
    }

    public class LevelDataManager
    {
        /// <summary>
        /// Keyed by level number starting at 1. The stored string keeps only star counts, so levels
        /// are numbered by their position when loaded.
        /// </summary>
        public Dictionary<int, LevelData> m_LevelList = new Dictionary<int, LevelData>();
        public bool isGameQuitWithGoOn = false;
        byte[] StarStoreByteArray = new byte[100];

        public LevelDataManager()
        {
        }

        public void Init()
        {
            ParseLevelDataFromLocal();
        }

        void SaveAllLevelData()
        {
                int index = 0;
                int leftMove = 0;

                foreach (KeyValuePair<int, LevelData> pair in m_LevelList)
                {
                    StarStoreByteArray[index] |= (byte)(pair.Value.level << leftMove);

                    leftMove = (leftMove + 2) == 8 ? 0 : (leftMove + 2);
                    index = leftMove > 0 ? index : index + 1;
                }
                WriteDataToLocal();
        }

        void SaveLevelData(LevelData levelData)
        {
            // The argument is not used; every level is written out again.
            WriteDataToLocal();
        }

        void WriteDataToLocal()
        {
            string dataString = string.Empty;
            foreach (KeyValuePair<int, LevelData> pair in m_LevelList)
            {
                // Each count is followed by '|', so levels with 3 and 2 stars give "3|2|" before
                // encoding.
                dataString += pair.Value.starCount.ToString() + '|';
            }
            dataString = StringMyEncode.encode(dataString);
            PlayerPrefs.SetString(BallGameDefine.LocalLevelData, dataString);
        }

        public void ParseLevelDataFromLocal()
        {
            Dictionary<int, LevelData> _tempDictionary = new Dictionary<int, LevelData>();
            m_LevelList = _tempDictionary;
            if (!PlayerPrefs.HasKey(BallGameDefine.LocalLevelData))
            {
                return;
            }
            string dataString = PlayerPrefs.GetString(BallGameDefine.LocalLevelData);
            dataString = StringMyEncode.deEncode(dataString);
            string[] dataArray = dataString.Split('|');
            int level = 1;
            for (int i = 0; i < dataArray.Length; i++)
            {
                // The trailing '|' leaves an empty last field, which this check skips; empty
                // fields do not use up a level number.
                if (string.IsNullOrEmpty(dataArray[i]))
                {
                    continue;
                }
                _tempDictionary.Add(level, new LevelData(level, int.Parse(dataArray[i])));
                level++;
            }
            int LastLevel = GetLastLevel();
            // The last level is unlocked but not yet completed, so a saved entry for it is
            // dropped, except for the final level, which the last level never moves past.
            if (_tempDictionary.ContainsKey(LastLevel) && LastLevel != DataTable.GetFubenCity().Count)
            {
                Game.LogError("Why Contains Last Level : " + LastLevel);
                _tempDictionary.Remove(LastLevel);
            }
            AnalyticsManager.Instance.RecordPlayerLevel(LastLevel.ToString());
            Game.Log("Begin Last Level = " + LastLevel);
        }

        public LevelData UpdateLevelStarByIndex(int index, int starCount)
        {
            if (starCount < 0)
            {
                Game.LogError("Why StarCount = " + starCount);
                starCount = 0;
            }
            // A first completion adds the entry and tries to advance the last level. A better
            // result only raises the stars, and an equal or worse one changes nothing.
            if (!m_LevelList.ContainsKey(index))
            {
                m_LevelList.Add(index, new LevelData(index, starCount));
                SaveLevelData(m_LevelList[index]);
                UpdateLastLevel(index);
            }
            else if (m_LevelList[index].starCount < starCount)
            {
                m_LevelList[index].UpdateStar(starCount);
                SaveLevelData(m_LevelList[index]);
                CheckLastLevel(index);
            }
            return m_LevelList[index];
        }

        public LevelData GetLevelByIndex(int index)
        {
            if (m_LevelList.ContainsKey(index))
            {
                return m_LevelList[index];
            }
            // The unlocked but unplayed level is returned as a 0-star object that is not stored;
            // any other unknown level returns null.
            if (index == GetLastLevel())
            {
                return new LevelData(index, 0);
            }
            return null;
        }

        public static int GetLastLevel()
        {
            if (!PlayerPrefs.HasKey(BallGameDefine.LastLevel))
            {
                // On first use the last level is set to 1 and saved, so the parse below always has
                // a value.
                PlayerPrefs.SetString(BallGameDefine.LastLevel, StringMyEncode.encode("1"));
            }
            string lastLevelString = PlayerPrefs.GetString(BallGameDefine.LastLevel);
            lastLevelString = StringMyEncode.deEncode(lastLevelString);

            return int.Parse(lastLevelString);
        }

        void UpdateLastLevel(int index)
        {
            int lastLevel = GetLastLevel();
            // The last level only advances when the level just completed is the current last level
            // and has at least one star.
            if (index < lastLevel)
            {
                Game.LogError("Why ? Index < Last -> " + index + " -> " + lastLevel);
                return;
            }

            if (index > lastLevel)
            {
                Game.LogError("Why Index > LastLevel");
                Game.LogError("Index = " + index);
                Game.LogError("Last Level = " + lastLevel);
                return;
            }

            if (m_LevelList[lastLevel] == null)
            {
                Game.LogError("Why Last Level = null");
                Game.LogError("LastLevel = " + lastLevel);
                return;
            }

            if (m_LevelList[lastLevel].starCount <= 0)
            {
                Game.LogError("Now Last Level Star <= 0 , Why UpdateLastLevel ? ");
                return;
            }
            // The table size caps the value; for example, completing level 4 of 30 with stars
            // makes 5 the new last level.
            if (lastLevel < DataTable.GetFubenCity().Count)
            {
                lastLevel++;
                Dictionary<string, string> arg = new Dictionary<string, string>();
                arg.Add(BallGameDefine.MID + ".LastLevel", lastLevel.ToString());
            }
            AnalyticsManager.Instance.RecordPlayerLevel(lastLevel.ToString());

            Dictionary<string, string> tempDictionary = new Dictionary<string, string>();
            // The MID event and argument are only sent when the remote config value for
            // "EnableMID" is exactly "true".
            string enableMid = Umeng.Analytics.GetConfigParamForKey("EnableMID");

            if (!string.IsNullOrEmpty(enableMid) && enableMid == "true")
            {
                tempDictionary.Add(BallGameDefine.MID, lastLevel.ToString());
                AnalyticsManager.Instance.RecordEvent(((int)UMengAnalyticsInterface.SupportEvent.MID).ToString());
            }
            AnalyticsManager.Instance.RecordEventWithArgs(((int)UMengAnalyticsInterface.SupportEvent.LevelComplete).ToString(), tempDictionary);
            AnalyticsManager.Instance.RecordEventWithArgsAndValue(((int)UMengAnalyticsInterface.SupportEvent.LastLevel).ToString(), tempDictionary, lastLevel);
            // Saved after the analytics calls, in the same encoded form that GetLastLevel reads.
            PlayerPrefs.SetString(BallGameDefine.LastLevel, StringMyEncode.encode(lastLevel.ToString()));
            Game.Log("Now LastLevel = " + lastLevel);
        }

        void CheckLastLevel(int index)
        {
        }

        public void DebugOpenAllLevel()
        {
            // Fills every level in the table with 3 stars and sets the last level to the table
            // size.
            m_LevelList.Clear();
            Game.LogError("DataTable.GetFubenCity().Count = " + DataTable.GetFubenCity().Count);
            for (int i = 0; i < DataTable.GetFubenCity().Count; i++)
            {
                m_LevelList.Add(i + 1, new LevelData(i + 1, 3));
            }
            PlayerPrefs.SetString(BallGameDefine.LastLevel, StringMyEncode.encode(DataTable.GetFubenCity().Count.ToString()));
            WriteDataToLocal();
        }

        public void DebugClearAllData()
        {
            // Removes every PlayerPrefs key, including the gem, power-up, life, audio and language
            // settings.
            PlayerPrefs.DeleteAll();
        }

        public static int GetAreaIDByLevelID(int levelID)
        {
            Hashtable areaList = DataTable.GetFubenArea();
            foreach (DictionaryEntry entry in areaList)
            {
                // Returns the key of the area whose level range holds levelID, whatever the
                // table's order; if no area matches, the area count is returned.
                if (levelID > (entry.Value as Tab_FubenArea).CityIDEnd || levelID < (entry.Value as Tab_FubenArea).CityIDBegin)
                {
                    continue;
                }
                else
                {
                    return (int)entry.Key;
                }
            }
            return areaList.Count;
        }

        public static int GetLastAreaID()
        {
            return GetAreaIDByLevelID(GetLastLevel());
        }

        /// <summary>
        /// 最后一次进入地区
        /// </summary>
        /// <returns></returns>
        public static int GetLastEnterArea()
        {
            return GetAreaIDByLevelID(GetLastEnterLevel());
        }

        public static int GetLastEnterLevel()
        {
            // Defaults to level 1 and is capped at the last unlocked level.
            int lastEnterLevel = 1;
            if (PlayerPrefs.HasKey(BallGameDefine.LastEnterLevel))
            {
                string lastEnterLevelString = PlayerPrefs.GetString(BallGameDefine.LastEnterLevel);
                lastEnterLevelString = StringMyEncode.deEncode(lastEnterLevelString);
                lastEnterLevel = int.Parse(lastEnterLevelString);
            }
            if (lastEnterLevel > LevelDataManager.GetLastLevel())
            {
                lastEnterLevel = LevelDataManager.GetLastLevel();
            }
            return lastEnterLevel;
        }
    }
}
