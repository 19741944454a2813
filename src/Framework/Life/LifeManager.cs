/*
 * Keeps up to 5 lives, with one life returned for every 1800 seconds that pass. beginLifeTime
 * marks when the current refill period started. Init adds the refills that built up while the game
 * was closed, and Update, polled often, adds more while it runs. SubLife, AddLife and SaveLife
 * keep the count and the period start in PlayerPrefs.
 */
using System;
using System.Text.RegularExpressions;
using Framework.Event;
using Framework.Data;
using UnityEngine;

namespace Framework.Life
{
    public class LifeManager
    {

        const int maxLifeNum = 5;
        const long addLifeTime = 1800;//second
        const int updateInterval = 10;


        int _CurrentLife = 0;
        int CurrentLife
        {
            get
            {
                return _CurrentLife;
            }
            set
            {
                // The change event only fires when the value is actually different.
                if (_CurrentLife != value)
                {
                    Game.Event.Fire(EventDefine.BallGameLifeChanged);
                }
                _CurrentLife = value;
            }
        }
        DateTime beginLifeTime;
        int intervalTime;

        DateTime oldTime = new DateTime(1970, 1, 1);
        public void Init()
        {
            if (PlayerPrefs.HasKey(BallGameDefine.LifeNumKey))
            {
                string lifeNumString = PlayerPrefs.GetString(BallGameDefine.LifeNumKey);
                lifeNumString = StringMyEncode.deEncode(lifeNumString);
                CurrentLife = int.Parse(lifeNumString);
            }
            else
            {
                CurrentLife = maxLifeNum;
                PlayerPrefs.SetString(BallGameDefine.LifeNumKey, StringMyEncode.encode(CurrentLife.ToString()));
            }
            if (PlayerPrefs.HasKey(BallGameDefine.LastLostLifeKey))
            {
                string lastLostLifeString = PlayerPrefs.GetString(BallGameDefine.LastLostLifeKey);
                if (Regex.IsMatch(lastLostLifeString, @"^[+-]?\d*$"))
                {
                    // The period start is stored as the raw DateTime.ToBinary number, not as an
                    // encoded string.
                    beginLifeTime = DateTime.FromBinary(long.Parse(lastLostLifeString));
                }
                else
                {
                    beginLifeTime = System.DateTime.Now;
                    PlayerPrefs.SetString(BallGameDefine.LastLostLifeKey, string.Empty + beginLifeTime.ToBinary());
                }
            }
            else
            {
                beginLifeTime = System.DateTime.Now;
                PlayerPrefs.SetString(BallGameDefine.LastLostLifeKey, string.Empty + beginLifeTime.ToBinary());
            }
            
            // For example, with 2 lives and 4000 seconds elapsed, 2 lives are added, giving 4, and
            // the period start moves to 400 seconds ago, leaving 1400 seconds to the next life.
            long elapsedTime = getDateTimeLong(System.DateTime.Now) - getDateTimeLong(beginLifeTime);
            int addLifeNum = (int)(elapsedTime / addLifeTime);
            if (addLifeNum >= maxLifeNum - CurrentLife)
            {
                // When the refills would fill the lives, the count is capped at the maximum and
                // the remainder is not kept.
                addLifeNum = maxLifeNum - CurrentLife;
            }
            else
            {
                beginLifeTime = System.DateTime.Now.AddSeconds(-(elapsedTime % addLifeTime));
            }
            CurrentLife += addLifeNum;
            this.intervalTime = 0;
        }

        public void Update()
        {
            // The counter is compared before it goes up, so the time check runs on every 12th
            // call.
            if (intervalTime++ > updateInterval)
            {
                if (CurrentLife < maxLifeNum)
                {
                    long elapsedTime = getDateTimeLong(System.DateTime.Now) - getDateTimeLong(beginLifeTime);
                    // The comparison is strict, so exactly 1800 seconds waits for a later check.
                    if (elapsedTime > addLifeTime)
                    {
                        int lastLife = CurrentLife;
                        CurrentLife += (int)(elapsedTime / addLifeTime);
                        if (lastLife != CurrentLife)
                        {
                            Game.Log("Timer Increase Life");
                        }
                        if (CurrentLife > maxLifeNum)
                        {
                            CurrentLife = maxLifeNum;
                        }
                        // Only whole periods are added to the start time; for example, 3700
                        // seconds adds 2 lives and moves the start by 3600, keeping the 100 left
                        // over.
                        beginLifeTime = beginLifeTime.AddSeconds(addLifeTime * (elapsedTime / addLifeTime));
                        SaveLife();
                    }
                }
                this.intervalTime = 0;
            }
        }

        public int GetLife()
        {
            if (CurrentLife < 0)
            {
                Debug.LogError("Why Current Life < 0");
            }
            return CurrentLife;
        }

        public void AddLife(int lifeNum = 1)
        {
            CurrentLife += lifeNum;
            if (CurrentLife > maxLifeNum)
            {
                Game.LogError("Why CurrentLife > Max");
                CurrentLife = maxLifeNum;
            }
            SaveLife();
        }

        public void SubLife(int lifeNum = 1)
        {
            if (CurrentLife == maxLifeNum && lifeNum > 0)
            {
                // At full lives no refill period is running, so spending a life starts one now.
                beginLifeTime = System.DateTime.Now;
            }
            CurrentLife -= lifeNum;
            if (CurrentLife < 0)
            {
                Game.LogError("Why life < 0");
                CurrentLife = 0;
            }
            SaveLife();
        }

        private void SaveLife()
        {
            // The period start and the count are always saved together, so Init can rebuild the
            // timer.
            PlayerPrefs.SetString(BallGameDefine.LastLostLifeKey, string.Empty + beginLifeTime.ToBinary());
            PlayerPrefs.SetString(BallGameDefine.LifeNumKey, StringMyEncode.encode(CurrentLife.ToString()));
        }

        private long getDateTimeLong(DateTime time)
        {
            // Whole seconds since 1970-01-01 on the DateTime as given; only differences between
            // two calls are used.
            return (long)time.Subtract(oldTime).TotalSeconds;
        }

        public int GetRemainSecond()
        {
            if (CurrentLife >= maxLifeNum)
            {
                return 0;
            }
            // Returns the seconds until the next life, for example 1200 after 600 seconds elapsed,
            // and 0 when lives are full or a refill is overdue.
            long elapsedTime = getDateTimeLong(System.DateTime.Now) - getDateTimeLong(beginLifeTime);
            if (addLifeTime - elapsedTime < 0)
            {
                return 0;
            }
            return (int)(addLifeTime - elapsedTime);
        }

    }
}
