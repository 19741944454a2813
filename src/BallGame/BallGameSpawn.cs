/*
 * Spawns, maintains and hints at the balls of the ball game, keeping every ball as a child of this
 * object's transform. SpawnBallCount is the shared gate: a spawn request sets it, a per-type
 * coroutine creates one ball per delay and decrements it to zero, and any request made while it is
 * above zero is retried shortly after. RetainBallCount reschedules itself to top up general balls
 * and to return balls that left the play area. Once a batch ends, an idle timer runs
 * CheckCanSelected, which highlights a possible move or reshuffles the general balls. A guide
 * section builds fixed boards from the guide table and highlights the balls or prop for each guide
 * step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Framework.Data;

namespace BallGame
{
    public class BallGameSpawn : MonoBehaviour
    {

        /// <summary>
        /// Balls highlighted for the current guide step; ShowGuideMask clears and refills it before
        /// each step.
        /// </summary>
        private List<BallObjectBase> m_GuideBallList = new List<BallObjectBase>();
        public List<BallObjectBase> GuideBallList
        {
            // Recreates the list if it was set to null, so callers always get a usable list.
            get
            {
                if (m_GuideBallList == null)
                {
                    m_GuideBallList = new List<BallObjectBase>();
                }
                return this.m_GuideBallList;
            }
            private set { this.m_GuideBallList = value; }
        }

        /// <summary>
        /// Invoked once the guide board is built; for levels up to 4 only after the step-1 balls
        /// are verified to lie close together.
        /// </summary>
        public delegate void CreateGuideBallDone();
        private CreateGuideBallDone _CreateGuideBallDone;
        /// <summary>
        /// Private copy of the guide's step-to-ball-id map; key 1 drives CheckGuideBallInOrder and
        /// ShowGuideMask looks up its Step argument here.
        /// </summary>
        private Dictionary<int, List<int>> GuideStepBallIDs;

        /// <summary>
        /// Local position captured in Awake; the spawn coroutines compare it with the wall
        /// manager's spawn point to choose between scattering around this point and dropping at the
        /// wall's point.
        /// </summary>
        private Vector3 spawnPos;

        //生出球的数量
        int mSpan;
        /// <summary>
        /// Number of balls the running create coroutine still has to make; any value above zero
        /// means a batch is in progress and blocks new batches.
        /// </summary>
        public int SpawnBallCount { get { return mSpan; } set { this.mSpan = value; } }

        private BallGameGuideManager _ballGameGuideManager;
        /// <summary>
        /// Fetched lazily from the BallGameManager singleton on first use and cached afterwards.
        /// </summary>
        private BallGameGuideManager ballGameGuideManager
        {
            get
            {
                if (_ballGameGuideManager == null)
                {
                    _ballGameGuideManager = BallGameManager.Instance.mBallGameGuideManager;
                }
                return _ballGameGuideManager;
            }
        }

        void Awake()
        {
            // Captured before any ball is created, so it reflects the spawner's own placement.
            spawnPos = transform.localPosition;
        }

        /// <summary>
        /// Restarts the maintenance loop with its normal delay; stopping first keeps at most one
        /// RetainBallCount running. Gravity walls get no maintenance.
        /// </summary>
        public void StartRemainBallCount()
        {
            StopRemainBallCount();

            if (Game.GameConfig.m_WallManager.m_WallType == BallGameWallType.GravityWalls)
            {
                return;
            }
            // Started by name so StopRemainBallCount can stop it with the string overload.
            StartCoroutine("RetainBallCount", true);
        }

        public void StopRemainBallCount()
        {
            StopCoroutine("RetainBallCount");
        }

        /// <summary>
        /// Same as StartRemainBallCount, but the first pass runs without waiting.
        /// </summary>
        public void RemainBallCountWithoutDelay()
        {
            StopRemainBallCount();

            if (Game.GameConfig.m_WallManager.m_WallType == BallGameWallType.GravityWalls)
            {
                return;
            }
            StartCoroutine("RetainBallCount", false);
        }

        /// <summary>
        /// Each pass waits, then, if no batch is pending, tops general balls up to 50 and moves
        /// fallen balls back to a spawn area; it ends by calling StartRemainBallCount, so passes
        /// repeat about once a second (0.01 s in auto-save) until stopped.
        /// </summary>
        IEnumerator RetainBallCount(bool isDelay)
        {
            float delay = 1f;
            if (BallGameManager.Instance.isBeAutoSave)
            {
                delay = 0.01f;
            }
            // A caller asking for no delay overrides both the normal and the auto-save delay.
            if (!isDelay)
            {
                delay = 0;
            }
            yield return new WaitForSeconds(delay);

            // Skipped while a batch is pending, so the top-up never starts a second batch over a
            // running one.
            if (SpawnBallCount <= 0)
            {
                // For example, 42 general balls in the spawner gives a request for 8 more.
                int GeneralBallCount = BallGameManager.Instance.DataPool.GetBallInSpawnByType<GeneralBall>(typeof(GeneralBall)).Count;
                if (GeneralBallCount < 50)
                {
                    SpawnBallsByType(BallType.General, 50 - GeneralBallCount);
                }

                // Read after the top-up request; the create coroutine makes its first ball before
                // its first yield, so that ball is already counted here.
                int ballcount = transform.childCount;

                Vector3 wallSpawnPos = Game.GameConfig.m_WallManager.GetSpawnPos();

                bool isNormalWall = true;
                if (spawnPos != wallSpawnPos)
                {
                    isNormalWall = false;
                }

                for (int i = 0; i < ballcount; i++)
                {

                    Transform ball = transform.GetChild(i);

                    //如果不越界继续
                    if (ball.localPosition.y > BallGameDefine.BallOut_Bottom_Y && (ball.localPosition.y > BallGameDefine.BallOut_Top_Y || Math.Abs(ball.localPosition.x) < BallGameDefine.BallOut_X))
                        continue;

                    Vector3 AimPos = Vector3.zero;

                    if (isNormalWall)
                    {
                        // Integer Random.Range excludes its maximum, so the offset is a whole
                        // number from -5 to 4 in x and -3 to 4 in y.
                        AimPos = spawnPos + new Vector3(UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(-3, 5), 0);
                    }
                    else
                    {
                        // On other wall layouts balls are stacked above the wall's spawn point, 0
                        // to 9 units up.
                        AimPos = wallSpawnPos + new Vector3(0, UnityEngine.Random.Range(0, 10), 0);
                    }
                    ball.transform.localPosition = AimPos;
                }
            }
            // Reschedules the next pass with the normal delay.
            StartRemainBallCount();
        }


        void Update()
        {
            // Gravity is rewritten every frame, so leaving the gravity-wall layout restores normal
            // downward gravity on the next frame.
            if (Game.GameConfig.m_WallManager.m_WallType == BallGameWallType.GravityWalls)
            {
                // Device tilt drives gravity; the accelerometer reading is scaled by 9.81 to get a
                // world acceleration.
                Physics.gravity = Input.acceleration * 9.81f;
            }
            else
            {
                Physics.gravity = new Vector3(0, -9.81f, 0);
            }
        }

        /// <summary>
        /// Glass-only spawn request; unlike SpawnBallsByType it does not retry when a batch is
        /// pending, it logs and drops the request.
        /// </summary>
        public void SpawnGlassBall(int BallCount)
        {
            if (SpawnBallCount != 0)
            {
                Game.LogError("Have Ball Not Init Why Spawn Glass Ball : Count = " + SpawnBallCount);
                return;
            }
            SpawnBallCount = BallCount;
            // A negative count becomes 0, in which case CreateGlassBall makes no ball and only
            // calls ShowTips.
            if (SpawnBallCount < 0)
            {
                SpawnBallCount = 0;
            }
            StartCoroutine(CreateGlassBall());
            // Restarts the idle-hint timer now; CreateGlassBall restarts it again once the batch
            // ends.
            ShowTips();
        }


        /// <summary>
        /// Handle to the running StartDropOthers enumerator, kept so StopDropOtherBalls can stop
        /// that exact coroutine.
        /// </summary>
        private IEnumerator m_DropOthers;

        public void StopDropOtherBalls()
        {
            if (m_DropOthers != null)
                StopCoroutine(m_DropOthers);
        }

        /// <summary>
        /// Level table and play count are captured so a delayed drop can tell whether the game it
        /// was meant for is still running.
        /// </summary>
        public void DropOtherBalls(Tab_FubenCity levelTab, int playCount)
        {
            StopDropOtherBalls();
            StartCoroutine(m_DropOthers = StartDropOthers(levelTab, playCount));
        }

        IEnumerator StartDropOthers(Tab_FubenCity levelTab, int playCount)
        {
            // Each attempt waits the full DelayDropOthers before checking anything.
            yield return new WaitForSeconds(BallGameDefine.DelayDropOthers);

            //当前等级不一致
            if (levelTab != DataTable.GetFubenCityByID(BallGameManager.Instance.DataPool.LevelID))
            {
                yield break;
            }

            //不是同一场游戏
            if (playCount != Game.DataPool.PlayCount)
            {
                yield break;
            }

            // While a batch is still being created, the drop is restarted as a fresh coroutine
            // (another full delay) and the handle is updated to it; this instance then ends.
            if (SpawnBallCount > 0)
            {
                StopCoroutine(StartDropOthers(levelTab, playCount));
                StartCoroutine(m_DropOthers = StartDropOthers(levelTab, playCount));
            }
            else
            {
                BallGameData dataPool = BallGameManager.Instance.DataPool;

                // Fire balls are added whenever the level allows them; ice, time and glass balls
                // only when none of that type is present.
                if (levelTab.IshaveDropfireball > 0)
                {
                    SpawnBallsByType(BallType.FireBall, dataPool.InitFireBallCount);
                }

                if (levelTab.IshaveDropiceball > 0 && dataPool.GetBallInSpawnByType<IceBall>(typeof(IceBall)).Count <= 0)
                {
                    // The list from GetBallTypeByIndexRange is passed through args[0] and read one
                    // entry per created ball, so it needs at least InitIceBallCount entries.
                    object[] args = { dataPool.GetBallTypeByIndexRange(BallType.IceBall, 0, dataPool.InitIceBallCount) };
                    // Once an earlier call in this pass has set SpawnBallCount above zero, this
                    // request is deferred through SpawnBallsByType_Wait instead of running now.
                    SpawnBallsByType(BallType.IceBall, dataPool.InitIceBallCount, args);
                }
                if (levelTab.IshaveDropbomb > 0 && dataPool.GetBallInSpawnByType<TimeBall>(typeof(TimeBall)).Count <= 0)
                {
                    object[] args = { dataPool.GetBallTypeByIndexRange(BallType.TimeBall, 0, dataPool.InitTimeBallCount) };
                    SpawnBallsByType(BallType.TimeBall, dataPool.InitTimeBallCount, args);
                }

                if (levelTab.IshaveDropglassball > 0 && dataPool.GetBallInSpawnByType<GlassBall>(typeof(GlassBall)).Count <= 0)
                {
                    object[] args = { dataPool.GetBallTypeByIndexRange(BallType.Glass, 0, dataPool.InitGlassBallCount) };
                    SpawnBallsByType(BallType.Glass, dataPool.InitGlassBallCount, args);
                }
            }
        }
        /// <summary>
        /// Retries a deferred request after 0.01 to 0.03 s; because it calls SpawnBallsByType again
        /// it keeps deferring while a batch runs, and with random waits, deferred requests can run
        /// in any order.
        /// </summary>
        IEnumerator SpawnBallsByType_Wait(BallType type, int spawnCount, object[] args)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.03f));
            SpawnBallsByType(type, spawnCount, args);
        }

        /// <summary>
        /// Single entry point for typed spawns: sets the counter, then starts the matching create
        /// coroutine, which counts it down. Ice and time balls need args[0] to hold a
        /// List&lt;int&gt; with one entry per ball.
        /// </summary>
        public void SpawnBallsByType(BallType type, int spawnCount = 1, object[] args = null)
        {
            if (SpawnBallCount > 0)
            {
                Game.LogWarning("Alreay Have : " + SpawnBallCount + " Ball To Spawn");
                Game.LogWarning("Have Ball Not Init Why Spawn " + type.ToString() + " Ball : Count = " + SpawnBallCount);
                StartCoroutine(SpawnBallsByType_Wait(type, spawnCount, args));
                return;
            }
            // The counter is set before the coroutine starts, so any spawn request arriving while
            // this batch runs sees it and defers.
            SpawnBallCount = spawnCount;
            if (SpawnBallCount < 0)
            {
                SpawnBallCount = 0;
            }

            switch (type)
            {
                case BallType.General:
                    StartCoroutine(CreateGeneralBall());
                    break;
                case BallType.IceBall:

                    // The ice and time cases read args[0], so a caller must pass a non-null args
                    // array for these types.
                    if (args[0] == null)
                    {
                        Game.LogError("Arg = null ");
                        return;
                    }
                    List<int> iceBallList = args[0] as List<int>;

                    StartCoroutine(CreateIceBall(iceBallList));
                    break;
                case BallType.Glass:
                    StartCoroutine(CreateGlassBall());
                    break;
                case BallType.FireBall:
                    StartCoroutine(CreateFireBall());
                    break;
                case BallType.TimeBall:
                    if (args[0] == null)
                    {
                        Game.LogError("Arg = null ");
                        return;
                    }
                    List<int> times = args[0] as List<int>;

                    StartCoroutine(CreateTimeBall(times));
                    break;
                default:
                    break;
            }
        }

        #region 创建引导
        /// <summary>
        /// Builds a guide board: stores the guide column, the completion callback and a copy of the
        /// step map, shows the background mask, then places the 50 guide balls.
        /// </summary>
        public void CreateGuideBall(int guideIndex, Dictionary<int, List<int>> guideStepBallIDs, CreateGuideBallDone callBack)
        {
            this.guideIndex = guideIndex;
            _CreateGuideBallDone = callBack;
            this.GuideStepBallIDs = new Dictionary<int, List<int>>(guideStepBallIDs);
            BallGameManager.Instance.mBallGameSceneManager.GuideBgMask.SetActive(true);
            StartCreateGuideBall(guideIndex);
        }

        /// <summary>
        /// 1-based column into the '|'-separated Color, PosX and PosY fields of each guide table
        /// row.
        /// </summary>
        int guideIndex;
        private void StartCreateGuideBall(int guideIndex)
        {
            this.guideIndex = guideIndex;

            string guideMonsterIDs = DataTable.GetFubenCityByID(BallGameManager.Instance.DataPool.LevelID).MonsterGuide;
            List<int> monsterIDs = new List<int>();
            // "-1" means the level has no guide monsters; otherwise the field is a '|'-separated
            // list of ball ids.
            if (guideMonsterIDs != "-1")
            {
                string[] monsters = guideMonsterIDs.Split('|');
                for (int j = 0; j < monsters.Length; j++)
                {
                    monsterIDs.Add(int.Parse(monsters[j]));
                }
            }

            // Guide table rows 1 to 50 each describe one ball; for example, with guideIndex 2 and
            // PosX "3|5|1", the ball goes to grid column 5.
            for (int i = 0; i < 50; i++)
            {
                Tab_BallgameGuide tabBallgameGuide = DataTable.GetBallgameGuideByID(i + 1);
                int color = int.Parse(tabBallgameGuide.Color.Split('|')[guideIndex - 1]);
                float posX = float.Parse(tabBallgameGuide.PosX.Split('|')[guideIndex - 1]);
                float posY = float.Parse(tabBallgameGuide.PosY.Split('|')[guideIndex - 1]);
                Vector3 blockPos = BallGameManager.Instance.mBallGameSceneManager.GetBlockPos((int)posX, (int)posY);
                // Even rows shift right by 0.05 and odd rows shift left; posY 3 gives 3 % 2 = 1,
                // so the shift is -0.05.
                blockPos = new Vector3(blockPos.x + (posY % 2 < 1 ? 0.05f : -0.05f), blockPos.y, blockPos.z);
                // Each ball is created blue; ball names are parsed as integers, so the factory's
                // names must be numeric for the monster check.
                GameObject ball = BallGameManager.Instance.mFactory.CreateGeneralBall(ObjectColor.Blue);
                if (!monsterIDs.Contains(int.Parse(ball.name)))
                {
                    BallGameManager.Instance.mFactory.ChangeGeneralBallColor(ball, ((ObjectColor)color));
                }
                ball.transform.parent = transform;
                ball.transform.position = blockPos;
                // Balls listed as guide monsters keep their blue colour here and are turned into
                // ice balls that carry the row's colour value instead.
                if (monsterIDs.Contains(int.Parse(ball.name)))
                {
                    BallGameManager.Instance.DataPool.ConvertBallTypeWithoutDestroy(ball, BallType.IceBall, ObjectColor.None, color);
                }
            }

            // Levels up to 4 check that the step-1 balls ended up close together before reporting
            // completion; later levels report at once.
            if (BallGameManager.Instance.DataPool.LevelID <= 4)
            {
                StartCoroutine(CheckGuideBallInOrder());
            }
            else
            {
                if (_CreateGuideBallDone != null)
                {
                    _CreateGuideBallDone();
                }
            }
        }

        /// <summary>
        /// Waits 0.5 s for the balls to settle, then checks that each consecutive pair of step-1
        /// balls, found by name, is within CheckSelectedDistanceBall. If any pair is too far apart,
        /// the board is reset and checked again, repeating until the chain holds, and only then is
        /// the callback invoked.
        /// </summary>
        IEnumerator CheckGuideBallInOrder()
        {
            yield return new WaitForSeconds(0.5f);
            List<GameObject> ballList = new List<GameObject>();
            for (int i = 0; i < GuideStepBallIDs[1].Count; i++)
            {
                ballList.Add(transform.FindChild(GuideStepBallIDs[1][i].ToString()).gameObject);
            }
            bool isNeedReset = false;
            for (int i = 0; i < ballList.Count - 1; i++)
            {
                // The Vector3 positions convert to Vector2, so only x and y count toward the
                // distance.
                if (Vector2.Distance(ballList[i].transform.position, ballList[i + 1].transform.position) > BallGameDefine.CheckSelectedDistanceBall)
                {
                    isNeedReset = true;
                    break;
                }
            }
            if (isNeedReset)
            {
                ResetGuideBallPos();
            }
            else
            {
                if (_CreateGuideBallDone != null)
                {
                    _CreateGuideBallDone();
                }
            }
        }

        /// <summary>
        /// Puts every guide ball back at the position StartCreateGuideBall computed for it, finding
        /// each one as the child named by its row number from 1 to 50, then runs the order check
        /// again.
        /// </summary>
        void ResetGuideBallPos()
        {
            for (int i = 0; i < 50; i++)
            {
                Tab_BallgameGuide tabBallgameGuide = DataTable.GetBallgameGuideByID(i + 1);
                float posX = float.Parse(tabBallgameGuide.PosX.Split('|')[guideIndex - 1]);
                float posY = float.Parse(tabBallgameGuide.PosY.Split('|')[guideIndex - 1]);
                Vector3 blockPos = BallGameManager.Instance.mBallGameSceneManager.GetBlockPos((int)posX, (int)posY);
                blockPos = new Vector3(blockPos.x + (posY % 2 < 1 ? 0.05f : -0.05f), blockPos.y, blockPos.z);
                Transform ball = transform.FindChild((i + 1).ToString());
                ball.position = blockPos;
            }
            StartCoroutine(CheckGuideBallInOrder());
        }

        /// <summary>
        /// Collects and highlights what the given guide step points at. Ids of 200 and above are
        /// prop steps whose table PosX holds the prop type; ids from 100 are children of IceRoot
        /// named by the row's PosX; lower ids are ball children named by the id.
        /// </summary>
        public void ShowGuideMask(int Step = 1)
        {
            GuideBallList.Clear();
            List<int> ballIds = GuideStepBallIDs[Step];
            // A prop step is recognised only when it is the step's sole id.
            if (ballIds.Count == 1 && ballIds[0] >= 200)
            {
                Tab_BallgameGuide tabBallgameGuide = DataTable.GetBallgameGuideByID(ballIds[0]);
                StartCoroutine(ShowPropsGuideMaskFinished((BallGamePropsType)(int.Parse(tabBallgameGuide.PosX))));
                return;
            }

            for (int i = 0; i < ballIds.Count; i++)
            {
                GameObject ball=null;
                if (ballIds[i] >= 100)
                {
                    Tab_BallgameGuide tabBallgameGuide = DataTable.GetBallgameGuideByID(ballIds[i]);
                    ball = BallGameManager.Instance.mBallGameSceneManager.IceRoot.transform.FindChild(tabBallgameGuide.PosX).gameObject;
                }
                else
                {
                    ball = transform.FindChild(ballIds[i].ToString()).gameObject;
                }
                if (ball != null)
                {
                    GuideBallList.Add(ball.GetComponent<BallObjectBase>());
                }
            }
            StartCoroutine(BeginShowGuideMask());
        }

        /// <summary>
        /// Waits the standard guide delay before showing the prop highlight and telling the guide
        /// manager it is up.
        /// </summary>
        IEnumerator ShowPropsGuideMaskFinished(BallGamePropsType propType)
        {
            yield return new WaitForSeconds(BallGameDefine.GuideMaskTime);
            ShowPropsGuideMask((int)propType);
            ballGameGuideManager.OnShowPropsGuideMaskFinished(propType);
        }

        /// <summary>
        /// Points the guide hand at one prop button; propID is 1-based into m_Props. If the player
        /// owns none of that prop, one is granted so the guided use can go ahead.
        /// </summary>
        void ShowPropsGuideMask(int propID)
        {
            if (Game.DataPool.GetPropsCountByType((BallGamePropsType)propID) <= 0)
            {
                Game.LogError("Why PropsCount <= 0");
                Game.DataPool.IncreaseProps((BallGamePropsType)propID, 1);
            }
            BallGameWindow window = BallGameManager.Instance.mBallWin;

            window.m_TopBar.gameObject.SetActive(true);
            window.m_TopBar.GetComponentInChildren<UIRect>().alpha = 1;

            window.m_GuideObj.SetActive(true);
            // Every prop button's collider is disabled, so during this step only the guide mask
            // receives clicks.
            for (int i = 0; i < window.m_Props.Length; i++)
            {
                window.m_Props[i].collider.enabled = false;
            }
            GameObject uiProp = window.m_Props[propID - 1];
            Vector3 pos = uiProp.transform.localPosition;

            window.m_GuideMask.transform.localPosition = pos;
            // The hand is placed 80 units left of and 60 units below the prop.
            window.m_GuideHand.transform.localPosition = new Vector3(pos.x - 80, pos.y - 60, 0);
            
            // Assigning onClick replaces any earlier handler on the mask, so repeated calls do not
            // stack handlers.
            UIEventListener.Get(window.m_GuideMask).onClick = OnPropsGuideMaskClicked;
        }
        /// <summary>
        /// Hides the prop guide overlay and hands control back to the guide manager.
        /// </summary>
        void OnPropsGuideMaskClicked(GameObject btn)
        {
            BallGameWindow window = BallGameManager.Instance.mBallWin;
            window.m_GuideObj.SetActive(false);
            ballGameGuideManager.OnPropsGuideClicked();
        }

        /// <summary>
        /// Delay before the highlight: GuideMaskTime on the first saved step,
        /// GuideMaskSecondStepTime after it, and 0 in props guide mode, which takes precedence
        /// because it is checked last.
        /// </summary>
        IEnumerator BeginShowGuideMask()
        {
            float GuideWaitTime = BallGameDefine.GuideMaskTime;
            if (ballGameGuideManager.GuideSaveStep > 1)
            {
                GuideWaitTime = BallGameDefine.GuideMaskSecondStepTime;
            }
            if (ballGameGuideManager.IsPropsGuideMode())
            {
                GuideWaitTime = 0;
            }
            yield return new WaitForSeconds(GuideWaitTime);
            ShowBallMask(GuideBallList);
            ballGameGuideManager.OnShowGuideMaskFinished();
        }
        #endregion

        #region 道具高亮显示
        /// <summary>
        /// Shows the background mask and highlights the balls a prop will act on.
        /// </summary>
        public void ShowPropsMask(List<BallObjectBase> mAimBalls)
        {

            BallGameManager.Instance.mBallGameSceneManager.GuideBgMask.SetActive(true);
            ShowBallMask(mAimBalls);

        }
        #endregion

        void ShowBallMask(List<BallObjectBase> ballObj)
        {
            for (int i = 0; i < ballObj.Count; i++)
            {
                // Destroyed Unity objects compare equal to null, so balls removed since the list
                // was built are skipped.
                if (ballObj[i] == null || ballObj[i].gameObject == null)
                {
                    continue;
                }
                ballObj[i].m_Struct.m_HighLight.SetActive(true);
            }
        }

        /// <summary>
        /// Turns off the highlight of every spawned ball; each child is expected to carry a
        /// BallObjectStruct.
        /// </summary>
        public void HideAllHighLight()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject obj = transform.GetChild(i).GetComponent<BallObjectStruct>().m_HighLight;
                if (obj != null)
                {
                    obj.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Creates general balls one per createDelay until the counter reaches zero, each in a
        /// random colour 1 to 5. On the normal layout balls are scattered around spawnPos and
        /// pushed down, using the auto-save factor in auto-save. On other layouts they drop from
        /// the wall's spawn point without a push. The counter is decremented after each wait, so a
        /// batch of 3 keeps SpawnBallCount above zero for three full delays.
        /// </summary>
        IEnumerator CreateGeneralBall()
        {
            Vector3 wallSpawnPos = Game.GameConfig.m_WallManager.GetSpawnPos();
            float createDelay = BallGameDefine.NormalWalls_CreateDelay;
            bool isNormalWall = true;
            if (spawnPos != wallSpawnPos)
            {
                createDelay = BallGameDefine.MultiWalls_CreateDelay;
                isNormalWall = false;
            }

            while (SpawnBallCount > 0)
            {
                int randomBall = UnityEngine.Random.Range(1, 6);
                Vector3 RandomPos;
                if (isNormalWall)
                {
                    RandomPos = spawnPos + new Vector3(UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(-3, 5), 0);
                }
                else
                {
                    RandomPos = wallSpawnPos;
                }
                GameObject ball = BallGameManager.Instance.mFactory.CreateGeneralBall((ObjectColor)randomBall);
                ball.transform.parent = transform;
                ball.transform.position = RandomPos;
                int speedFactor = BallGameDefine.BallSpeedFactor;
                if (BallGameManager.Instance.isBeAutoSave)
                {
                    speedFactor = BallGameDefine.AutoSpeedFactor;
                }
                if (isNormalWall)
                {
                    // VelocityChange adds speedFactor straight to the velocity, regardless of
                    // mass.
                    ball.GetComponentInChildren<Rigidbody>().AddForce(Vector3.down * speedFactor, ForceMode.VelocityChange);
                }

                yield return new WaitForSeconds(createDelay);
                SpawnBallCount--;

            }

            // The batch is over, so the idle-hint timer starts from here.
            ShowTips();
        }

        /// <summary>
        /// Like CreateGeneralBall, but each ball's ice type comes from the next entry of
        /// iceBallList, and balls are placed 3 to 5 units below spawnPos on the normal layout.
        /// </summary>
        IEnumerator CreateIceBall(List<int> iceBallList)
        {
            int index = 0;
            Vector3 wallSpawnPos = Game.GameConfig.m_WallManager.GetSpawnPos();
            float createDelay = BallGameDefine.NormalWalls_CreateDelay;
            bool isNormalWall = true;
            if (wallSpawnPos != spawnPos)
            {
                createDelay = BallGameDefine.MultiWalls_CreateDelay;
                isNormalWall = false;
            }
            while (SpawnBallCount > 0)
            {
                IceBallType ballType = (IceBallType)iceBallList[index];
                index++;
                Vector3 RandomPos;
                if (isNormalWall)
                {
                    RandomPos = spawnPos + new Vector3(UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(-5, -2), 0);
                }
                else
                {
                    RandomPos = wallSpawnPos;
                }
                GameObject ball = BallGameManager.Instance.mFactory.CreateIceBall(ballType);
                ball.transform.parent = transform;
                ball.transform.position = RandomPos;
                yield return new WaitForSeconds(createDelay);
                SpawnBallCount--;
            }
            ShowTips();
        }

        /// <summary>
        /// Glass balls use the same placement and timing as general balls but get no push; the
        /// position is set before the ball is parented here.
        /// </summary>
        IEnumerator CreateGlassBall()
        {
            Vector3 wallSpawnPos = Game.GameConfig.m_WallManager.GetSpawnPos();
            float createDelay = BallGameDefine.NormalWalls_CreateDelay;
            bool isNormalWall = true;
            if (spawnPos != wallSpawnPos)
            {
                isNormalWall = false;
                createDelay = BallGameDefine.MultiWalls_CreateDelay;
            }

            while (SpawnBallCount > 0)
            {
                Vector3 RandomPos;
                if (isNormalWall)
                {
                    RandomPos = spawnPos + new Vector3(UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(-3, 5), 0);
                }
                else
                {
                    RandomPos = wallSpawnPos;
                }
                GameObject ball = BallGameManager.Instance.mFactory.CreateGlassBall();
                ball.transform.localPosition = RandomPos;
                ball.transform.parent = transform;
                yield return new WaitForSeconds(createDelay);
                SpawnBallCount--;
            }

            ShowTips();
        }

        /// <summary>
        /// Fire balls use the same placement and timing as general balls, without a push.
        /// </summary>
        IEnumerator CreateFireBall()
        {
            Vector3 wallSpawnPos = Game.GameConfig.m_WallManager.GetSpawnPos();
            float createDelay = BallGameDefine.NormalWalls_CreateDelay;
            bool isNormalWall = true;
            if (spawnPos != wallSpawnPos)
            {
                isNormalWall = false;
                createDelay = BallGameDefine.MultiWalls_CreateDelay;
            }
            while (SpawnBallCount > 0)
            {
                Vector3 RandomPos;
                if (isNormalWall)
                {
                    RandomPos = spawnPos + new Vector3(UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(-3, 5), 0);
                }
                else
                {
                    RandomPos = wallSpawnPos;
                }
                GameObject ball = BallGameManager.Instance.mFactory.CreateFireBall();
                ball.transform.parent = transform;
                ball.transform.position = RandomPos;
                yield return new WaitForSeconds(createDelay);
                SpawnBallCount--;
            }
            ShowTips();
        }

        /// <summary>
        /// Each time ball takes the next value from times and a random colour 1 to 5, so times
        /// needs one entry per ball.
        /// </summary>
        IEnumerator CreateTimeBall(List<int> times)
        {
            int i = 0;
            Vector3 wallSpawnPos = Game.GameConfig.m_WallManager.GetSpawnPos();
            float createDelay = BallGameDefine.NormalWalls_CreateDelay;
            bool isNormalWall = true;
            if (spawnPos != wallSpawnPos)
            {
                isNormalWall = false;
                createDelay = BallGameDefine.MultiWalls_CreateDelay;
            }
            while (SpawnBallCount > 0)
            {
                Vector3 RandomPos;
                if (isNormalWall)
                {
                    RandomPos = spawnPos + new Vector3(UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(-3, 5), 0);
                }
                else
                {
                    RandomPos = wallSpawnPos;
                }
                ObjectColor color = (ObjectColor)(UnityEngine.Random.Range(1, 6));
                GameObject ball = BallGameManager.Instance.mFactory.CreateTimeBall(times[i++], color);
                ball.transform.parent = transform;
                ball.transform.position = RandomPos;

                yield return new WaitForSeconds(createDelay);
                SpawnBallCount--;
            }

            ShowTips();
        }

        public void StopTips()
        {
            StopCoroutine("Tips");
        }

        /// <summary>
        /// Restarts the idle-hint timer from zero; no timer runs in auto-save, pause, guide, props
        /// or debug mode, or on gravity walls.
        /// </summary>
        public void ShowTips()
        {
            StopCoroutine("Tips");
            if (BallGameManager.Instance.isBeAutoSave
                || BallGameManager.Instance.IsPause
                || BallGameManager.Instance.isGuide
                || BallGameManager.Instance.isPropsMode
                || BallGameManager.Instance.isDebug)
            {
                return;
            }

            if (Game.GameConfig.m_WallManager.m_WallType == BallGameWallType.GravityWalls)
            {
                return;
            }
            StartCoroutine("Tips");
        }

        /// <summary>
        /// Waits the idle timeout, a separate one for multi-spawn walls, then looks for a move to
        /// hint.
        /// </summary>
        IEnumerator Tips()
        {
            float waitTime = BallGameDefine.NoCanSelectTimeOut;

            if (Game.GameConfig.m_WallManager.m_WallType == BallGameWallType.MultiSpawnWalls)
            {
                waitTime = BallGameDefine.NoCanSelectTimeOut_MultiSpawnWalls;
            }
            yield return new WaitForSeconds(waitTime);
            CheckCanSelected();
        }

        /// <summary>
        /// Search order: a group of three same-colour plain balls near a low ball; then three balls
        /// matching a jelly cube's colour near it; then any special balls. Each found group gets
        /// tip effects and a restarted timer. If none is found, the no-move hint plays and the
        /// general balls are respawned.
        /// </summary>
        void CheckCanSelected()
        {
            if (BallGameManager.Instance.isPropsMode)
            {
                return;
            }

            if (Game.GameConfig.m_WallManager.m_WallType == BallGameWallType.GravityWalls)
            {
                return;
            }

            // A batch is still being created, so the check is pushed back by another timeout.
            if (SpawnBallCount > 0)
            {
                ShowTips();
                return;
            }

            List<BallObjectBase> list = new List<BallObjectBase>();

            for (int i = 0; i < transform.childCount; i++)
            {
                Transform ballParent = transform.GetChild(i);

                // Balls higher than NotNoticeLimit are neither hinted nor used as group centres.
                if (ballParent.localPosition.y > BallGameDefine.NotNoticeLimit)
                {
                    continue;
                }
                if (ballParent.GetComponent<IceBall>() != null
                    || ballParent.GetComponent<FireBall>() != null
                    || ballParent.GetComponent<GlassBall>() != null)
                {
                    continue;
                }
                // Each candidate group starts with only the centre ball, so its own collider from
                // the overlap test is skipped by the Contains check.
                list.Clear();
                list.Add(ballParent.GetComponent<BallObjectBase>());
                Collider[] obj = Physics.OverlapSphere(ballParent.position, BallGameDefine.MaxTipsBallDis);
                foreach (Collider childObj in obj)
                {
                    BallObjectBase mBallObjectBase = childObj.transform.GetComponent<BallObjectBase>();
                    if (mBallObjectBase == null)
                    {
                        // Colliders may sit on child objects, so the ball component is searched
                        // from the collider's parent upward.
                        mBallObjectBase = childObj.transform.parent.GetComponentInParent<BallObjectBase>();
                        if (mBallObjectBase == null)
                        {
                            continue;
                        }
                    }
                    if (list.Contains(mBallObjectBase))
                    {
                        continue;
                    }
                    if (mBallObjectBase.gameObject.transform.localPosition.y > BallGameDefine.NotNoticeLimit)
                    {
                        continue;
                    }
                    if (mBallObjectBase.gameObject.transform.localPosition.x > BallGameDefine.NotNoticeLimitRight)
                    {
                        continue;
                    }
                    if (mBallObjectBase.gameObject.transform.localPosition.x < BallGameDefine.NotNoticeLimitLeft)
                    {
                        continue;
                    }
                    if (mBallObjectBase is FireBall || mBallObjectBase is IceBall || mBallObjectBase is GlassBall)
                    {
                        continue;
                    }

                    // Neighbours of another colour are skipped without ending the search; the
                    // centre plus two matching neighbours reaches the count of 3.
                    if (mBallObjectBase.Color == ballParent.GetComponent<BallObjectBase>().Color)
                    {
                        list.Add(mBallObjectBase);
                    }

                    if (list.Count >= 3)
                    {
                        foreach (BallObjectBase listObj in list)
                        {
                            GameObject hintEffect = BallGameManager.Instance.mFactory.GetEffect(EffectType.TipsEffect);
                            hintEffect.transform.localPosition = listObj.m_Struct.m_EffectRoot.position;
                            hintEffect.transform.parent = listObj.m_Struct.m_EffectRoot;
                            hintEffect.transform.localScale = new Vector3(0.8f, 0.8f, 1);

                            // Runs once per hinted ball, but each call stops the previous timer,
                            // so only one Tips timer is left running.
                            ShowTips();
                        }

                        return;
                    }
                }
            }

            // Jelly cubes are checked with no height, side or type filter on the nearby balls, and
            // the cube itself is not in the list, so three matching balls are needed.
            GameObject IceRoot = BallGameManager.Instance.mBallGameSceneManager.IceRoot;
            for (int i = 0; i < IceRoot.transform.childCount; i++)
            {
                list.Clear();
                JellyCube jelly = IceRoot.transform.GetChild(i).GetComponent<JellyCube>();
                if (jelly == null)
                {
                    continue;
                }
                Collider[] obj = Physics.OverlapSphere(jelly.transform.position, BallGameDefine.MaxTipsCubeDis);
                foreach (Collider childObj in obj)
                {
                    BallObjectBase mBallObjectBase = childObj.transform.GetComponent<BallObjectBase>();
                    if (mBallObjectBase == null)
                    {
                        mBallObjectBase = childObj.transform.parent.GetComponentInParent<BallObjectBase>();
                        if (mBallObjectBase == null)
                        {
                            continue;
                        }
                    }
                    if (list.Contains(mBallObjectBase))
                    {
                        continue;
                    }

                    if (mBallObjectBase.Color == jelly.Color)
                    {
                        list.Add(mBallObjectBase);
                    }

                    if (list.Count >= 3)
                    {
                        Game.LogError("4");
                        foreach (BallObjectBase listObj in list)
                        {
                            GameObject hintEffect = BallGameManager.Instance.mFactory.GetEffect(EffectType.TipsEffect);
                            hintEffect.transform.localPosition = listObj.m_Struct.m_EffectRoot.position;
                            hintEffect.transform.parent = listObj.m_Struct.m_EffectRoot;
                            hintEffect.transform.localScale = new Vector3(0.8f, 0.8f, 1);

                            ShowTips();
                        }

                        return;
                    }
                }
            }


            List<BallObjectBase> specialBalls = BallGameManager.Instance.DataPool.GetSpecialBallList();
            List<ColorBall> colorBalls = BallGameManager.Instance.DataPool.GetBallInSpawnByType<ColorBall>(typeof(ColorBall));
            // Special balls are hinted unless there are none or their count equals the count of
            // color balls.
            if (specialBalls.Count > 0 && specialBalls.Count != colorBalls.Count)
            {
                foreach (BallObjectBase specialBall in specialBalls)
                {
                    GameObject hintEffect = BallGameManager.Instance.mFactory.GetEffect(EffectType.TipsEffect);
                    hintEffect.transform.localPosition = specialBall.m_Struct.m_EffectRoot.position;
                    hintEffect.transform.parent = specialBall.m_Struct.m_EffectRoot;
                    hintEffect.transform.localScale = new Vector3(0.8f, 0.8f, 1);

                    ShowTips();
                }
                return;
            }

            // Rewinds the hint's fade tween before showing it, so it plays from the start each
            // time.
            BallGameManager.Instance.mBallWin.m_NoCanSavedHint.GetComponent<TweenAlpha>().ResetToBeginning();
            BallGameManager.Instance.mBallWin.m_NoCanSavedHint.SetActive(true);
            ReSpawnBall();
            return;
        }

        /// <summary>
        /// Clears the current selection, removes the general balls (of one colour, if given) and
        /// spawns the same number back; when nothing was removed, DefaultCount balls are spawned.
        /// For example, 37 removed gives a 37-ball batch, deferred if a batch is already running.
        /// </summary>
        public void ReSpawnBall(ObjectColor color = ObjectColor.None)
        {
            BallGameManager.Instance.DataPool.ClearSelect();
            int ballCount = RemoveAllBall(color);
            if (ballCount == 0)
            {
                ballCount = BallGameDefine.DefaultCount;
            }

            SpawnBallsByType(BallType.General, ballCount);
        }

        /// <summary>
        /// Counts and destroys general balls, all colours when color is None. Destroy takes effect
        /// at the end of the frame, so childCount and the indices stay stable during the loop.
        /// </summary>
        public int RemoveAllBall(ObjectColor color = ObjectColor.None)
        {
            int ballCount = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                if (color != ObjectColor.None)
                {
                    if (transform.GetChild(i).GetComponent<BallBase>().Color != color)
                    {
                        continue;
                    }
                }
                if (transform.GetChild(i).GetComponent<BallBase>().GetBallType() != BallType.General)
                {
                    continue;
                }
                ballCount++;
                UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
            }
            return ballCount;
        }


        /// <summary>
        /// Tears the spawner down: the counter is zeroed and all coroutines stopped before the
        /// balls go, so no create loop can add new balls. DestroyImmediate removes each child at
        /// once, hence the loop runs from the last index down.
        /// </summary>
        public void Destroy()
        {
            SpawnBallCount = 0;
            StopCoroutine("Tips");
            StopDropOtherBalls();
            StopRemainBallCount();
            StopAllCoroutines();
            for (int i = transform.childCount - 1; i >= 0; i--)
            {


                UnityEngine.Object.DestroyImmediate(transform.GetChild(i).gameObject);
            }
        }
    }
}
