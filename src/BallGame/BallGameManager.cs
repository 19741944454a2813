/*
 * Runs one ball-game level from start to exit through a lazily created singleton that holds the
 * level's data pool, factory, recycle pools, props and guide managers, and the result record.
 * InitGame resets the per-level flags and spends a life. It then either rebuilds the board in the
 * already loaded scene (retry) or goes through OnSceneLoadingComplete, and both paths end in
 * GameInit, which lays out the background, barriers, blocks, window and first balls. A level ends
 * through GameQuitWithStatus, which fills Result and chooses between quitting, showing the failure
 * box or the automatic use of leftover moves. GameQuit tears the board down with Destroy and
 * returns to the map window. IsPause doubles as the guard that keeps GameQuitWithStatus from
 * handling the same ending twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Framework.Event;
using Framework.Data;
using EventDefine = Framework.Event.EventDefine;

namespace BallGame
{
    public class BallGameManager
    {
        #region 成员
        private static BallGameManager instance;
        /// <summary>
        /// Builds barriers and board blocks; its running total is reset at the start of every
        /// GameInit.
        /// </summary>
        public BallGameFactory mFactory = new BallGameFactory();
        /// <summary>
        /// The three recycle pools have no field initialisers; they are attached only when Instance
        /// first creates the singleton.
        /// </summary>
        public BallRecycle BallRecycle;
        public EffectRecycle EffectRecycle;
        public AnimationRecycle AnimationRecycle;
        /// <summary>
        /// Backing field filled lazily by mBallGameSceneManager from the object tagged
        /// BallGameSceneRoot.
        /// </summary>
        private BallGameSceneManager _BallGameSceneManager;
        public BallSaveManager _BallSaveManager;
        /// <summary>
        /// Per-level state, refilled by Init(levelID) on each InitGame and cleared in Destroy.
        /// </summary>
        private BallGameData m_DataPool = new BallGameData();
        public BallGameGuideManager mBallGameGuideManager = new BallGameGuideManager();
        /// <summary>
        /// One record reused across levels; every ending path overwrites CityId, Score, StarCount
        /// and GameStatus before it is shown.
        /// </summary>
        public BallGameResult Result = new BallGameResult();
        public BallGamePropsManager mPropsManager = new BallGamePropsManager();
        /// <summary>
        /// Cleared in OnSceneLoadingComplete so that GameInit opens a fresh game window after a
        /// scene load, but kept on a retry.
        /// </summary>
        public BallGameWindow mBallWin;
        #endregion

        #region 属性
        /// <summary>
        /// Double-checked creation under lockHelper; the call that creates the instance also
        /// attaches the ball, effect and animation recycle pools.
        /// </summary>
        public static BallGameManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockHelper)
                    {
                        if (instance == null)
                        {
                            instance = new BallGameManager();

                            instance.BallRecycle = new BallRecycle();
                            instance.EffectRecycle = new EffectRecycle();
                            instance.AnimationRecycle = new AnimationRecycle();
                        }
                    }
                }
                return instance;
            }
        }

        public BallGameData DataPool
        {
            get
            {
                // Goes through Instance, so reading this on any BallGameManager returns the
                // singleton's pool.
                return Instance.m_DataPool;
            }
        }

        public BallGameSceneManager mBallGameSceneManager
        {
            get
            {
                // The tag search is repeated on every read while the cached value is still null.
                if (_BallGameSceneManager == null)
                {
                    _BallGameSceneManager = UnityEngine.GameObject.FindGameObjectWithTag("BallGameSceneRoot").GetComponent<BallGameSceneManager>();
                }
                return _BallGameSceneManager;
            }
            set { _BallGameSceneManager = value; }
        }

        public BallSaveManager BallSaveManager
        {
            get
            {
                if (_BallSaveManager == null)
                {
                    _BallSaveManager = UnityEngine.GameObject.FindGameObjectWithTag("BallGameSceneRoot").GetComponent<BallSaveManager>();
                }
                return _BallSaveManager;
            }
            set { _BallSaveManager = value; }
        }

        /// <summary>
        /// Written only inside this class; true blocks GameQuitWithStatus, and it is set by pause,
        /// quit and every ending.
        /// </summary>
        public bool IsPause
        {
            get;
            private set;
        }

        /// <summary>
        /// True while leftover moves are used up automatically after a win; GameQuitWithStatus
        /// returns at once while it is set, and ShowGameSuccessBox then skips its own win
        /// animation.
        /// </summary>
        public bool isBeAutoSave;
        /// <summary>
        /// Decided in InitGame; when true, GameInit hands ball creation to the guide manager and
        /// skips the extra drops and the remaining-ball timer.
        /// </summary>
        public bool isGuide;
        /// <summary>
        /// Set and cleared by BallGamePropsManager when a prop use starts and ends.
        /// </summary>
        public bool isPropsMode;
        /// <summary>
        /// Makes GameInit create no default balls and turn the guide off.
        /// </summary>
        public bool isDebug;

        #endregion

        #region 方法
        private static object lockHelper = new object();

        /// <summary>
        /// isReset is true only for a retry of the current level, which turns the guide off and
        /// reuses the loaded scene.
        /// </summary>
        public void InitGame(int levelID, bool isReset = false)
        {
            Game.DataPool.mLevelDataManager.isGameQuitWithGoOn = false;
            AnalyticsManager.Instance.RecordLevelBegin(levelID.ToString());//统计游戏开始

            // The play count rises and a life is spent on every start, retries included, because
            // RetryHandler also comes through here.
            Game.DataPool.PlayCount++;
            Game.DataPool.mLifeManager.SubLife(1);
            DataPool.Init(levelID);
            IsPause = false;
            isBeAutoSave = false;
            isPropsMode = false;
            // The guide runs only when the level's BallNewplayer entry is not "-1", this is not a
            // retry, and levelID is at least LevelDataManager.GetLastLevel(); with a last level of
            // 12, level 12 gets the guide and level 11 does not.
            if(DataTable.GetFubenCityByID(levelID).BallNewplayer == "-1" || isReset)
                isGuide = false;
            else if(levelID >= LevelDataManager.GetLastLevel())
                isGuide = true;
            else
                isGuide = false;

            if (isReset)
            {
                //如果是重开游戏 则跳过场景加载
                GameReset();
            }
            else
            {
                //如果换场景了 则在场景加载完成后控制流程方法
                OnSceneLoadingComplete();
            }
        }

        /// <summary>
        /// Called when a new scene has finished loading; the wall layout is chosen from the level's
        /// BalldropType before GameInit builds the board.
        /// </summary>
        public void OnSceneLoadingComplete()
        {
            if(mBallGameSceneManager == null)
                mBallGameSceneManager = UnityEngine.GameObject.FindGameObjectWithTag("BallGameSceneRoot").GetComponent<BallGameSceneManager>();
            mBallWin = null;
            Game.GameConfig.m_WallManager.Init((BallGameWallType)DataTable.GetFubenCityByID(DataPool.LevelID).BalldropType);
            GameInit();
        }

        /// <summary>
        /// isRetry is true only when called from GameReset, where an existing window is reused
        /// instead of reopened.
        /// </summary>
        private void GameInit(bool isRetry = false)
        {
            Game.Audio.PlayMusic(BallGameDefine.SoundName.Music_Game.ToString(), 1, BallGameDefine.InGameSound);
            mFactory.ResetTotalCount();

            //------场景背景显示
            GameObject mLevelBG = Game.GameConfig.m_LevelBG;
            mLevelBG.SetActive(true);
            UtilityTools.SetSpriteRender(mLevelBG, DataTable.GetFubenMapByID(DataPool.LevelID).Resource);
            // Scales the sprite so its texture spans the screen width and active height; with a
            // 1440-pixel-wide texture and a ScreenWidth of 720 the x scale is 0.5.
            float width = BallGameDefine.ScreenWidth / mLevelBG.GetComponent<SpriteRenderer>().sprite.texture.width;
            float height = BallGameDefine.ActiveHeight / mLevelBG.GetComponent<SpriteRenderer>().sprite.texture.height;
            mLevelBG.transform.localScale = new Vector3(width, height, 1);
            Vector3 pos = Game.GameConfig.m_SceneCamera.transform.localPosition;
            mLevelBG.transform.localPosition = new Vector3(pos.x, pos.y, 1);

            //------生成障碍物
            List<BarrierDataMap> barrierMap = DataPool.GetBarrierMap();
            // Barriers need a non-empty map, while a null-checked but empty block list simply
            // creates nothing.
            if (barrierMap != null && barrierMap.Count > 0 && mBallGameSceneManager != null)
            {
                GenerateBarrier(barrierMap);
            }
            //------生成冰道具块
            List<BlockDataMap> blockMap = DataPool.GetBlockMap();
            if (blockMap != null && mBallGameSceneManager != null)
            {
                GenerateBlocks(blockMap);
            }

            //------停止任务提示
            mBallGameSceneManager.Spawn.StopTips();

            //------生成小球
            Framework.Data.Tab_FubenCity curFuBenCity = Framework.Data.DataTable.GetFubenCityByID(DataPool.LevelID);
            // In debug the count becomes 0, so CreateBalls only logs an error and spawns nothing.
            int CreateCount = BallGameDefine.DefaultCount;
            if (isDebug)
            {
                CreateCount = 0;
                isGuide = false;
            }
            //正常游戏初始化界面
            if (!isRetry || mBallWin == null)
            {
                mBallWin = Game.UIManager.ShowWindow(UINames.GameWindow) as BallGameWindow;
            }
            mBallWin.GameInit();

            #region 引导
            if (isGuide)
            {
                mBallGameGuideManager.Init();
            }
            else
            {
                // Levels with gravity walls get no default balls at this point.
                if (curFuBenCity.BalldropType != (int)BallGameWallType.GravityWalls)
                    CreateBalls(CreateCount);
            }
            #endregion

            if (!isGuide)
            {
                mBallGameSceneManager.Spawn.DropOtherBalls(curFuBenCity, Game.DataPool.PlayCount);
            }

            // Selection is allowed only after the board, window and first balls are in place.
            DataPool.CanSelection = true;

            #region 剩余小球计时
            if (!isGuide)
            {
                mBallGameSceneManager.Spawn.StartRemainBallCount();
            }
            #endregion
        }

        /// <summary>
        /// Pauses first so that later GameQuitWithStatus calls are ignored, then clears the board
        /// through Destroy before the map window is shown.
        /// </summary>
        public void GameQuit()
        {
            IsPause = true;
            Game.GameConfig.m_LevelBG.SetActive(false);
            mBallGameSceneManager.Spawn.StopRemainBallCount();
            mBallGameSceneManager.Spawn.SpawnBallCount = 0;
            Destroy();
            Game.Audio.PlayMusic(BallGameDefine.SoundName.Music_Background.ToString(), 1, BallGameDefine.BackGroundSound);
            Game.GameConfig.m_WallManager.m_GravityWalls.SetActive(false);
            Game.GameConfig.m_WallManager.m_NormalWalls.SetActive(false);
            Game.GameConfig.m_WallManager.m_MultiSpawnWalls.SetActive(false);
            //特殊掉落的购买次数大于3则需要买成功一个新关
            if (PlayerPrefs.HasKey(BallGameDefine.BuyTimesShuangWan) && PlayerPrefs.GetInt(BallGameDefine.BuyTimesShuangWan) >= 3)
            {
                PlayerPrefs.SetString(BallGameDefine.BuyTimesShuangWanTag, StringMyEncode.encode("WML"));
                PlayerPrefs.DeleteKey(BallGameDefine.BuyTimesShuangWan);
            }
            // Restores default gravity, which the GameWin auto-save branch may have changed.
            Physics.gravity = new Vector3(0, -9.81f, 0);
            Game.UIManager.ShowWindow(UINames.MapWindow);
        }

        /// <summary>
        /// Confirming gives up with StarCount -1 and quits; declining only lifts the pause.
        /// </summary>
        public void OnPauseConfirm(bool isConfirm)
        {
            if (isConfirm)
            {
                //直接将结果定为认输
                Result.CityId = DataPool.LevelID;
                Result.StarCount = -1;
                Result.Score = DataPool.mTypeManager.Score;
                Result.GameStatus = BallGameStatus.GiveUp;
                GameQuit();
            }
            else
            {
                IsPause = false;
            }
        }

        /// <summary>
        /// StarCount -1 marks a failed result in every branch except GameWin and the default
        /// branch.
        /// </summary>
        public void GameQuitWithStatus(BallGameStatus status)
        {
            if(isBeAutoSave)    return;
            if (IsPause)
                return;
            Game.Log("BallGame Quit With Status : " + status.ToString());
            // Set before the switch so that repeat calls for the same ending return at the guard
            // above.
            IsPause = true;
            Result.CityId = DataPool.LevelID;
            Result.Score = DataPool.mTypeManager.Score;
            Result.StarCount = DataPool.mTypeManager.CurStar;
            Result.GameStatus = status;
            switch (status)
            {
                case BallGameStatus.UnKnown://退出游戏 立即退出
                    Result.StarCount = -1;
                    GameQuit();
                    break;
                case BallGameStatus.NoTimes://次数用完 立即退出
                    Game.Audio.PlayMusic(BallGameDefine.SoundName.Music_Game.ToString(), 1, 0);
                    Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Lose);

                    //次数用完的胜利依然是失败的星数
                    Result.StarCount = -1;
                    mBallGameSceneManager.ShowGameFailBox();
                    break;
                case BallGameStatus.TimeBallFailure://小球超时

                    //小球超时的胜利次数依然次数失败的星数
                    Result.StarCount = -1;
                    mBallGameSceneManager.ShowGameFailBox();
                    break;
                case BallGameStatus.GameWin://赢得游戏
                    mBallWin.OnFiveStepGoOutFinished();
                    // Auto-save starts when moves remain or special balls are left; for example
                    // Times 8 of TotalTimes 10 starts it, while 10 of 10 with no special balls
                    // fires the result-wait event instead.
                    if (((DataPool.Times < DataPool.TotalTimes) && !isBeAutoSave) || DataPool.GetSpecialBallList().Count > 0)
                    {
                        //重力不能乱改
                        if (Game.GameConfig.m_WallManager.m_WallType != BallGameWallType.GravityWalls)
                            Physics.gravity = new Vector3(0, BallGameDefine.AutoSaveGravity, 0);
                        // The flag is raised and the pause lifted so the board keeps running;
                        // BeginAutoSave later clears the flag and calls back here with the stored
                        // status, and the call then ends in the else branch once nothing remains.
                        isBeAutoSave = true;
                        IsPause = false;
                        mBallGameSceneManager.AutoSave(status);
                    }
                    else
                    {
                        if (Game.GameConfig.m_WallManager.m_WallType != BallGameWallType.GravityWalls)
                            Physics.gravity = new Vector3(0, -9.81f, 0);
                        // Listeners receive the final status as the event argument.
                        Game.Event.Fire(Framework.Event.EventDefine.BallGameResultWait, status);
                    }
                    break;
                default:
                    //退出游戏 立即退出
                    GameQuit();
                    break;
            }
        }

        /// <summary>
        /// Resumes play after more moves are bought and sets the status back to UnKnown.
        /// </summary>
        public void OnBuyTimes()
        {
            IsPause = false;
            Result.GameStatus = BallGameStatus.UnKnown;
        }

        //结束游戏
        public void OnGameSuccess(BallGameStatus result)
        {
            // Unlike the failure paths, this keeps the earned star count and passes the filled
            // Result to the success box.
            Result.CityId = DataPool.LevelID;
            Result.StarCount = DataPool.mTypeManager.CurStar;
            Result.Score = DataPool.mTypeManager.Score;
            Result.GameStatus = result;
            mBallGameSceneManager.ShowGameSuccessBox(Result);
        }

        /// <summary>
        /// The level id is read before Destroy runs; InitGame with isReset true then rebuilds
        /// through GameReset in the same scene.
        /// </summary>
        public void RetryHandler()
        {
            int levelID = DataPool.LevelID;
            Destroy();
            InitGame(levelID, true);
        }

        /// <summary>
        /// 道具弹窗关闭的回调方法
        /// </summary>
        private void OnClosePropsNotice()
        {
            IsPause = false;
        }

        public void ShowQuitConfirm()
        {
            mBallGameSceneManager.ShowQuitConfirm();
        }

        /// <summary>
        /// Only quits; the life for this level was already spent in InitGame.
        /// </summary>
        public void QuitAndLoseLife()
        {
            //退出游戏是否扣除生命值
            GameQuit();
        }

        public void GamePause()
        {
            IsPause = true;
        }

        public void GameIsExit()
        {
            IsPause = true;
        }

        /// <summary>
        /// Clears the board without reloading the scene: balls go back to the recycle pool and the
        /// ice blocks are destroyed, then GameInit runs as a retry.
        /// </summary>
        public void GameReset()
        {
            #region 重置桌面
            Transform tf = mBallGameSceneManager.Spawn.transform;
            // Walking from the last child keeps the remaining indexes valid as children are taken
            // away.
            for (int i = tf.childCount - 1; i >= 0; i--)
            {
                BallRecycle.RecycleBall(tf.GetChild(i).gameObject);
            }

            Transform iceTF = mBallGameSceneManager.IceRoot.transform;
            for (int i = iceTF.childCount - 1; i >= 0; i--)
            {
                UnityEngine.Object.DestroyImmediate(iceTF.GetChild(i).gameObject);
            }
            #endregion

            GameInit(true);
        }
        
        private void OnQuitGameClick(bool isQuit)
        {
            if (isQuit)
            {
                Application.Quit();
            }
            IsPause = false;
        }

        /// <summary>
        /// 生成地图上的障碍物
        /// </summary>
        private void GenerateBarrier(List<BarrierDataMap> barrierMap)
        {
            int id = 0;
            foreach (BarrierDataMap data in barrierMap)
            {
                id++;
                GameObject barrier = mFactory.CreateBarrier(data.icon);
                barrier.name = id.ToString();
                barrier.transform.parent = Game.GameConfig.m_BarrierRoot;
                barrier.transform.localPosition = new Vector3(data.posX, data.posY, data.posZ);
                barrier.transform.localScale = Vector3.one;
                Vector3 angles = new Vector3(0, 0, data.rotation);
                barrier.transform.eulerAngles = angles;
            }
        }

        /// <summary>
        /// posX and posY are grid cells passed to GetBlockPos; an unknown object type logs an error
        /// and returns, so the remaining entries are not built.
        /// </summary>
        private void GenerateBlocks(List<BlockDataMap> blockMap)
        {
            foreach (BlockDataMap data in blockMap)
            {
                Vector3 pos = mBallGameSceneManager.GetBlockPos((int)data.posX, (int)data.posY);
                GameObject block = null;
                switch (data.ballMapObjType)
                {
                    case BallMapObjType.Ice:
                        block = mFactory.CreateIce((IceType)data.arg1);
                        break;
                    case BallMapObjType.Jelly:
                        block = mFactory.CreateJelly((ObjectColor)data.arg1);
                        break;
                    case BallMapObjType.IceBall:
                        block = mFactory.CreateIceBall((IceBallType)data.arg1);
                        break;
                    case BallMapObjType.FireBlock:
                        block = mFactory.CreateFireBlock();
                        break;
                    case BallMapObjType.FireBall:
                        block = mFactory.CreateFireBall();
                        break;
                    case BallMapObjType.GlassBall:
                        block = mFactory.CreateGlassBall();
                        break;
                    case BallMapObjType.TimeBall:
                        block = mFactory.CreateTimeBall(data.arg1, (ObjectColor)data.arg2);
                        break;
                    case BallMapObjType.GeneralBall:
                        block = mFactory.CreateGeneralBall((ObjectColor)data.arg1);
                        break;
                    default:
                        Game.LogError("Init Block Error");
                        return;
                }
                block.transform.parent = mBallGameSceneManager.IceRoot.transform;
                block.transform.localPosition = pos;
                block.transform.localScale = Vector3.one;

                // Ball-like objects are moved under Spawn and their z is zeroed; a local position
                // of (2, 3, 5) becomes (2, 3, 0).
                if (data.ballMapObjType == BallMapObjType.IceBall
                    || data.ballMapObjType == BallMapObjType.FireBall
                    || data.ballMapObjType == BallMapObjType.GlassBall
                    ||data.ballMapObjType ==BallMapObjType.TimeBall
                    || data.ballMapObjType ==BallMapObjType.GeneralBall)
                {
                    block.transform.parent = mBallGameSceneManager.Spawn.transform;
                    block.transform.localPosition = Vector3.Scale(block.transform.localPosition, new Vector3(1,1,0));
                }
            }
        }
        
        /// <summary>
        /// A count of zero or less logs an error and spawns nothing.
        /// </summary>
        private void CreateBalls(int count)
        {
            if (count <= 0)
            {
                Game.LogError("Ball Game Create Ball Count <= 0");
                return;
            }
            mBallGameSceneManager.Spawn.SpawnBallsByType(BallType.General, count);
        }

        private void CreateGlassBall()
        {
            // Spawns InitGlassBallCount glass balls only when none are already in the spawn area.
            if (DataPool.GetBallInSpawnByType<GlassBall>(typeof(GlassBall)).Count > 0)
            {
                return;
            }
            mBallGameSceneManager.Spawn.SpawnBallsByType(BallType.Glass, DataPool.InitGlassBallCount);
        }

        /// <summary>
        /// Writes the result's star count into the level progress for its city id.
        /// </summary>
        public void SaveSuccessInfor(BallGameResult result)
        {
            Game.DataPool.mLevelDataManager.UpdateLevelStarByIndex(result.CityId, result.StarCount);
        }

        /// <summary>
        /// Releases the save manager, data pool and scene before the animation and barrier children
        /// are destroyed.
        /// </summary>
        public void Destroy()
        {
            BallSaveManager.Destroy();
            DataPool.Destroy();
            mBallGameSceneManager.Destroy();
            Transform tf = Game.GameConfig.m_AnimationRoot;
            // DestroyImmediate removes child 0 at once, so the loop ends when the root is empty.
            while (tf.childCount > 0)
            {
                UnityEngine.Object.DestroyImmediate(tf.GetChild(0).gameObject);
            }
            for (int i = Game.GameConfig.m_BarrierRoot.childCount - 1; i >= 0; i--)
            {
                UnityEngine.Object.DestroyImmediate(Game.GameConfig.m_BarrierRoot.GetChild(i).gameObject);
            }
        }
        #endregion
    }
}
