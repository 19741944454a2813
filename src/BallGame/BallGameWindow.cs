/*
 * Runs the in-level UI of a ball-matching game on top of the shared BallGameManager singleton.
 * Start subscribes to score, remaining-move, result-wait and prop-count events and wires the
 * buttons, and OnDestroy removes the same four event handlers. Each frame, Update turns the held
 * mouse button into ball selection through SelectBall and shows a floating tip that previews which
 * special ball the selection would create. On release, SaveSprite either applies the active prop
 * or commits or clears the selection, spawning bomb, cross or color balls. Coroutines time the
 * mission banner, the gravity hint, the menu fade-in, the last-five-moves banner, the move-counter
 * pulse and a repeating random prop hint. Awake must run before Update so that the camera and
 * Spawn are set, and GameInit then fills the labels for a new level.
 */
using Framework.Event;
using Framework.UI;
using UnityEngine;
using System.Collections;
using Framework.Data;
using System.Collections.Generic;

namespace BallGame
{
    public class BallGameWindow : BaseWindow
    {
        /// <summary>
        /// Camera used for world-space raycasts and for mouse-to-world conversion. Awake fills it
        /// from the config, and SelectBall fills it again if it is still null.
        /// </summary>
        private Camera m_SceneRootCamera = null;

        #region All UI Components

        //Label
        public UILabel m_Score;
        public UILabel m_Times;
        /// <summary>
        /// Shown in place of m_Times once exactly five moves remain. TimesUpdate keeps its text
        /// current and switches which of the two labels is active.
        /// </summary>
        public UILabel m_TimesFiveStep;//剩余最后5步
        public GameObject m_TimesObj;

        //GameObject
        public GameObject m_BG;//菜单背景
        public GameObject m_ResultRoot;
        public GameObject m_NoCanSavedHint;
        public GameObject m_MissionObj;
        public GameObject m_Mission_1;
        public GameObject m_Mission_2;
        public GameObject m_Mission_3;
        public UILabel m_MissionIntro;
        public UISprite m_Aim1;
        /// <summary>
        /// Target icons for a two-target mission; ShowMission writes to indices 0 and 1.
        /// </summary>
        public UISprite[] m_Aim2 = new UISprite[2];
        private BallGameSpawn Spawn;
        /// <summary>
        /// Raycast result shared by SelectBall and SaveSprite. Each cast overwrites it, and a miss
        /// leaves its collider null, so it only ever reflects the most recent cast.
        /// </summary>
        private RaycastHit Hit;

        #endregion
        /// <summary>
        /// Taken from the singleton when this component is constructed, so BallGameManager.Instance
        /// must already exist at that point. Inside this class, BallGameManager.X reads this field.
        /// </summary>
        BallGameManager BallGameManager = BallGameManager.Instance;

        /// <summary>
        /// Parallel to m_PropsCount and m_PropsAdd: index i holds the prop button, its count label
        /// and its plus button. Each prop button's name is parsed as an integer to get its
        /// BallGamePropsType.
        /// </summary>
        public GameObject[] m_Props = new GameObject[5];
        public UILabel[] m_PropsCount = new UILabel[5] {null,null,null,null,null};
        public GameObject[] m_PropsAdd = new GameObject[5];

        //Tips
        private GameObject TipsIcon;

        //Menu
        public GameObject m_MenuBtn;
        public TweenAlpha m_TopBar;
        public TweenAlpha m_MenuAlpha;
        /// <summary>
        /// Slide-out menu buttons. Start binds index 0 to quit, 1 to help and 2 to settings, so the
        /// array needs at least three entries.
        /// </summary>
        public GameObject[] m_Menu = new GameObject[3];
        public GameObject m_GravityHint;

        public GameObject m_GuideObj;
        public GameObject m_GuideBG;
        public GameObject m_GuideHand;
        public GameObject m_GuideMask;

        //Last Five Step
        public GameObject m_LastFiveStepObj;
        public UILabel m_LastFiveLabel;

        //Props Anim
        public Animator m_PropAnim;
        /// <summary>
        /// Parent for the BuyConfirm box that OnAddProps creates when the player lacks diamonds.
        /// </summary>
        public Transform m_BoxRoot;//PropShop Box的挂载节点 为Replay按钮

        #region Basic
        //Event
        void Start()
        {
            // OnDestroy removes these same four handlers, so the window stops reacting to game
            // events once it is gone.
            Game.Event.RegisterEventHandler(EventDefine.BallGameScoreChanged, ScoreChanged);
            Game.Event.RegisterEventHandler(EventDefine.BallGameTimesUpdated, TimesUpdate);
            Game.Event.RegisterEventHandler(EventDefine.BallGameResultWait, WaitForGameResult);
            Game.Event.RegisterEventHandler(EventDefine.BallGameRefreshPropsCount, RefreshPropsCount);

            //Btn
            UIEventListener.Get(m_MenuBtn).onClick = OnMenuBtnClicked;
            UIEventListener.Get(m_Menu[0]).onClick = OnMainBtnClicked;
            UIEventListener.Get(m_Menu[1]).onClick = OnHelpBtnClicked;
            UIEventListener.Get(m_Menu[2]).onClick = OnSettingBtnClicked;
            UIEventListener.Get(m_BG).onClick = OnBgClicked;
            //clickBtn
            for(int i=0;i<m_Props.Length;i++)
            {
                UIEventListener.Get(m_Props[i]).onClick = OnUseGameProps;
                UIEventListener.Get(m_PropsAdd[i]).onClick = OnAddProps;
            }
        }  
        //Init

        void Awake()
        {
            // The field is private and starts null, so the camera always comes from the config
            // here.
            if (m_SceneRootCamera == null)
            {
                m_SceneRootCamera = Game.GameConfig.m_SceneCamera;
            }
            if (Spawn == null)
            {
                // Spawn is the parent for every special ball created in CreateColor, CreateBomb
                // and CreateCross. If it is missing, only an error is logged and those methods
                // will fail later.
                Spawn = BallGameManager.mBallGameSceneManager.Spawn;
            }
            if(Spawn == null)
            {
                Game.LogError("Ball Game Spawn is Null");
            }
        }
        public void GameInit()
        {
            // Shows killed/needed, for example "0/30" at the start of a level.
            m_Score.text = BallGameManager.DataPool.mTypeManager.GetTotalKilled().ToString() + "/" + BallGameManager.DataPool.mTypeManager.GetTotalNeedKill().ToString();
            // Remaining moves are TotalTimes minus Times; with TotalTimes 20 and Times 0, the
            // label reads "20".
            m_Times.text = (BallGameManager.DataPool.TotalTimes - BallGameManager.DataPool.Times).ToString();
            m_Times.gameObject.SetActive(true);
            m_TimesFiveStep.gameObject.SetActive(false);
            m_MenuBtn.SetActive(true);
            TipsIcon = null;
            m_LastFiveStepObj.GetComponent<CenterInCamera>().AdjustManually();
            ShowMission();
            // Called directly with null args, which RefreshPropsCount does not read.
            RefreshPropsCount(EventDefine.BallGameRefreshPropsCount, null);
            Color guideBgMaskColor = BallGameManager.mBallGameSceneManager.GuideBgMask.GetComponent<SpriteRenderer>().color;
            // Only the alpha channel of the guide mask sprite is changed; its RGB color is kept.
            guideBgMaskColor.a = 0.48f;
            BallGameManager.mBallGameSceneManager.GuideBgMask.GetComponent<SpriteRenderer>().color = guideBgMaskColor;
            //Hide
            if (BallGameManager.isGuide)
            {
                m_MenuAlpha.gameObject.SetActive(false);
                m_TopBar.gameObject.SetActive(false);
                m_TimesObj.SetActive(false);
            }
            // Starts the repeating random prop hint, which restarts itself every three seconds.
            StartShowPropTips();
        }
        //Update
        void Update()
        {
            // While paused or auto-saving, no input is handled at all, including the button
            // release that would otherwise commit a selection.
            if(BallGameManager.IsPause || BallGameManager.isBeAutoSave)
            {
                return;
            }
            #region Mouse Control
            // Selection only grows while CanSelection is true. The release handling below runs
            // whatever its value is.
            if (BallGameManager.DataPool.CanSelection == true)
            {
                if (Input.GetMouseButton(0))
                {
                    // Runs every frame while the button is held, so dragging across balls keeps
                    // adding to the selection.
                    SelectBall();

                    int count = BallGameManager.DataPool.SelectedBallCount;
                    SpecialBallTips type = SpecialBallTips.None;

                    //Check Two Color
                    if (BallGameManager.DataPool.GetBallInSelectionByType<ColorBall>(typeof(ColorBall)).Count >= 2)
                    {
                        Game.Log("Two Color Or More");
                    }
                    else if (count >= 4 && count <= 5)
                    {
                        type = SpecialBallTips.BombBall;
                    }
                    else if (count >= 8)
                    {
                        type = SpecialBallTips.ColorBall;
                    }
                    else if (count >= 6)
                    {
                        type = SpecialBallTips.BigCross;
                    }
                    else
                    {
                        if (TipsIcon != null)
                        {
                            Destroy(TipsIcon);
                        }
                        TipsIcon = null;
                    }

                    if (type != SpecialBallTips.None)
                    {
                        if (TipsIcon == null)
                        {
                            TipsIcon = BallGameManager.mFactory.CreateSpecialBallTip(type);
                        }
                        else
                        {
                            // The tip is rebuilt only when its object name differs from the wanted
                            // enum name. Going from 5 to 6 balls, for example, swaps the bomb tip
                            // for the cross tip.
                            if (TipsIcon.name != type.ToString())
                            {
                                Destroy(TipsIcon);
                                TipsIcon = BallGameManager.mFactory.CreateSpecialBallTip(type);
                            }
                        }
                        TipsIcon.transform.localScale = new Vector3(1.5f, 1.5f, 1);
                        // Places the tip one unit above the cursor's world point, shifted by -10
                        // on z.
                        TipsIcon.transform.position = m_SceneRootCamera.ScreenToWorldPoint(Input.mousePosition) + new Vector3(0, 1, -10);
                    }

                }
            }
            // On release, the menu fade-in is scheduled outside guide mode, and SaveSprite
            // consumes the selection. Only then is the selection state reset, so SaveSprite must
            // run before ClearSelect.
            if (Input.GetMouseButtonUp(0))
            {
                if(!BallGameManager.isGuide)
                {
                    StartCoroutine(ShowMenu());
                }
                SaveSprite();
                BallGameManager.DataPool.HasSpecialBallSelected = false;
                Destroy(TipsIcon);
                TipsIcon = null;
                BallGameManager.DataPool.ClearSelect();
            }
            #endregion
        }
        /// <summary>
        /// Stops any running ShowPropTip by name before starting it again by name, so only one hint
        /// loop runs. Stopping by name only works because the coroutine is also started by name.
        /// </summary>
        private void StartShowPropTips()
        {
            StopCoroutine("ShowPropTip");
            StartCoroutine("ShowPropTip");
        }
        /// <summary>
        /// Waits three seconds. If the game is idle (no auto-save, pause, guide or props mode), it
        /// picks a random prop whose plus button is hidden, which means it has stock. It then
        /// parents the animator onto that prop, moves the prop's "Sprite" child under the animator
        /// and plays state "1". It always restarts itself at the end, so it keeps looping until the
        /// component stops.
        /// </summary>
        private IEnumerator ShowPropTip()
        {
            yield return new WaitForSeconds(3f);
            if(!BallGameManager.isBeAutoSave && !BallGameManager.IsPause && !BallGameManager.isGuide && !BallGameManager.isPropsMode)
            {
                List<GameObject> props = new List<GameObject>();
                for (int i = 0; i < m_Props.Length; i++)
                {
                    if (m_PropsAdd[i].gameObject.activeSelf == true)
                    {
                        continue;
                    }
                    props.Add(m_Props[i]);
                }
                if (props.Count > 0)
                {
                    // The integer overload of Random.Range excludes the upper bound, so the index
                    // runs from 0 to Count - 1.
                    int randIndex = Random.Range(0, props.Count);
                    m_PropAnim.transform.parent = props[randIndex].transform;
                    m_PropAnim.transform.localPosition = Vector3.zero;
                    props[randIndex].transform.FindChild("Sprite").parent = m_PropAnim.transform;
                    m_PropAnim.gameObject.SetActive(true);
                    m_PropAnim.Play("1");
                    StartCoroutine(PropAnimFinished());
                }
            }
            StartShowPropTips();
        }
        private IEnumerator PropAnimFinished()
        {
            // Waits for the length of the clip on a legacy Animation component that sits on the
            // same object as the Animator.
            yield return new WaitForSeconds(m_PropAnim.GetComponent<Animation>().clip.length);//等动画播放完成
            // Hands the borrowed "Sprite" child, now the animator's first child, back to the prop
            // button the animator is attached to, then hides the animator.
            m_PropAnim.transform.GetChild(0).parent = m_PropAnim.transform.parent;
            m_PropAnim.gameObject.SetActive(false);
        }
        public void QuitGuideMode()
        {
            ShowOrHideMenuAndTopBar(true);
            m_TimesObj.SetActive(true);
        }
        #endregion
        #region Menu

        /// <summary>
        /// Chooses one of three banner layouts by the number of target types. Three or more types
        /// use m_Mission_3, and no icons are set for it here. With two types or one, icons are set
        /// by casting each BallGameType to BallGameTypeIcon, which relies on the two enums sharing
        /// numeric values. With no types, no layout is shown, but the intro text is still set.
        /// </summary>
        private void ShowMission()
        {
            m_MissionObj.SetActive(true);
            List<BallGameType> gameTypes = BallGameManager.DataPool.mTypeManager.GameTypeList;
            
            m_Mission_1.SetActive(false);
            m_Mission_2.SetActive(false);
            m_Mission_3.SetActive(false);

            if(gameTypes.Count >= 3)
            {
                m_Mission_3.SetActive(true);
            }
            else if(gameTypes.Count == 2)
            {
                m_Mission_2.SetActive(true);
                m_Aim2[0].spriteName = ((BallGameTypeIcon)gameTypes[0]).ToString();
                m_Aim2[1].spriteName = ((BallGameTypeIcon)gameTypes[1]).ToString();
            }
            else if(gameTypes.Count == 1)
            {
                m_Mission_1.SetActive(true);
                m_Aim1.spriteName = ((BallGameTypeIcon)gameTypes[0]).ToString();
            }

            m_MissionIntro.text = BallGameTypeManager.GetTypeIntroText(BallGameManager.DataPool.LevelID, gameTypes);

            StartCoroutine(HideMissionBar());
        }
        /// <summary>
        /// Hides the banner after one second. On gravity-wall levels it then shows the gravity hint
        /// for two more seconds.
        /// </summary>
        public IEnumerator HideMissionBar()
        {
            yield return new WaitForSeconds(1);
            m_MissionObj.SetActive(false);
            if (Game.GameConfig.m_WallManager.m_WallType == BallGameWallType.GravityWalls)
            {
                m_GravityHint.SetActive(true);
                StartCoroutine(HideGravityHint());
            }
        }
        public IEnumerator HideGravityHint()
        {
            yield return new WaitForSeconds(2);
            m_GravityHint.SetActive(false);
        }
        /// <summary>
        /// Hides the hint and turns its TweenAlpha component back on while the object is inactive.
        /// </summary>
        public void OnNoCanSaveTweenFinish()
        {
            m_NoCanSavedHint.SetActive(false);
            m_NoCanSavedHint.GetComponent<TweenAlpha>().enabled = true;
        }
        /// <summary>
        /// The menu button's vertical flip serves as the open/closed state: Flip.Nothing means
        /// closed. Opening shows the background, flips the button and plays each menu tween
        /// forward. Closing plays the tweens in reverse and leaves deactivation to
        /// OnMenuTweenFinished.
        /// </summary>
        private void OnMenuBtnClicked(GameObject btn)
        {
            if (btn.GetComponent<UISprite>().flip == UISprite.Flip.Nothing)
            {
                m_BG.SetActive(true);
                btn.GetComponent<UISprite>().flip = UISprite.Flip.Vertically;
                btn.GetComponentInChildren<UIWidget>().alpha = 1f;
                foreach (GameObject go in m_Menu)
                {
                    go.SetActive(true);
                    go.GetComponent<TweenPosition>().PlayForward();
                }
            }
            else
            {
                m_BG.SetActive(false);
                btn.GetComponentInChildren<UIWidget>().alpha = 1f;
                btn.GetComponent<UISprite>().flip = UISprite.Flip.Nothing;
                foreach (GameObject go in m_Menu)
                {
                    go.GetComponent<TweenPosition>().PlayReverse();
                }
            }
        }
        /// <summary>
        /// Deactivates the menu buttons only when the button is back to Flip.Nothing. The end of
        /// the opening tween therefore leaves them visible.
        /// </summary>
        public void OnMenuTweenFinished(GameObject sprite)
        {
            if (sprite.GetComponent<UISprite>().flip == UISprite.Flip.Nothing)
            {
                foreach (GameObject go in m_Menu)
                {
                    go.SetActive(false);
                }
            }
        }
        private void OnMainBtnClicked(GameObject btn)
        {
            //Leave game
            BallGameManager.ShowQuitConfirm();
        }
        private void OnHelpBtnClicked(GameObject btn)
        {
            Game.UIManager.ShowWidget(UINames.Helpwidget,false);
        }
        private void OnSettingBtnClicked(GameObject btn)
        {
            Game.UIManager.ShowWidget(UINames.SettingWidget,false);
        }
        /// <summary>
        /// The menu button is still flipped vertically at this point, so the toggle call takes its
        /// closing branch.
        /// </summary>
        private void OnBgClicked(GameObject btn)
        {
            btn.SetActive(false);
            OnMenuBtnClicked(m_MenuBtn);
        }
        /// <summary>
        /// Looks for a UIRect on the object first, then in its children. Objects without one are
        /// left alone, and an object is deactivated only once its alpha has reached exactly 0.
        /// </summary>
        public void OnBtnTweenAlphaFinished(GameObject go )
        {
            UIRect uiRect = go.GetComponent<UIRect>();
            if(uiRect == null)
            {
                uiRect = go.GetComponentInChildren<UIRect>();
            }
            if(uiRect == null)
            {
                return;
            }
            if(uiRect.alpha == 0f)
            {
                go.SetActive(false);
            }
        }
        #endregion

        /// <summary>
        /// Restarting by name resets the three-second delay, so repeated calls spawn only one batch
        /// of ten glass balls.
        /// </summary>
        private void CreateGlassBall()
        {
            StopCoroutine("BeginCreateGlassBall");
            StartCoroutine("BeginCreateGlassBall");
        }
        private IEnumerator BeginCreateGlassBall()
        {
            yield return new WaitForSeconds(3f);
            Spawn.SpawnBallsByType(BallType.Glass, 10, null);
        }

        #region Selection ColorBall
        /// <summary>
        /// 消球计划
        /// </summary>
        private void SelectBall()
        {
            // A hit from the UI camera means the pointer is over UI, so nothing in the scene is
            // selected.
            Physics.Raycast(Game.GameConfig.m_UICamera.ScreenPointToRay(Input.mousePosition), out Hit, 100f);
            if(Hit.collider !=null)
            {
                return;
            }

            // In guide mode, selection is only allowed at the OnShowGuideHand step. In props mode,
            // a tap picks a prop target instead, which SaveSprite handles.
            if(BallGameManager.isGuide == true && BallGameManager.mBallGameGuideManager.GuideTotalStep != BallGameGuideStep.OnShowGuideHand)
            {
                return;
            }
            if(BallGameManager.isPropsMode)
            {
                return;
            }
            BallGameManager.DataPool.CheckSelectedBall();
            if (m_SceneRootCamera == null)
            {
                m_SceneRootCamera = Game.GameConfig.m_SceneCamera;
            }

            Physics.Raycast(m_SceneRootCamera.ScreenPointToRay(Input.mousePosition), out Hit, 100f);
            if (Hit.collider != null)
            {
                // The collider may sit on a child object, so the parent is also checked for
                // BallObjectBase.
                BallObjectBase ball = Hit.collider.transform.GetComponent<BallObjectBase>();
                if(ball == null)
                {
                    ball = Hit.collider.transform.parent.GetComponent<BallObjectBase>();
                }
                if(ball != null)
                {
                    ObjectType type = ball.GetObjectType();
                    if (type == ObjectType.Ball)
                    {
                        BallBase realBall = ball as BallBase;
                        // Fire, glass and ice balls can never join a selection.
                        if (realBall.GetBallType() == BallType.FireBall || realBall.GetBallType() == BallType.Glass || realBall.GetBallType() == BallType.IceBall)
                        {
                            return;
                        }
                        else
                        {
                            // The first ball is accepted without the adjacency and color check,
                            // except in guide mode where CheckIfCanSelected still decides. Balls
                            // after the first go through CheckIfCanSelected. Both first-ball
                            // branches return before CheckIfMouseOutRange runs.
                            if (BallGameManager.DataPool.SelectedBallCount < 1)
                            {
                                if(BallGameManager.isGuide)
                                {
                                    realBall.Selected = BallGameManager.DataPool.CheckIfCanSelected(realBall);
                                    return;
                                }
                                realBall.Selected = true;
                                CheckUIAndBallDistance(realBall.gameObject);
                                return;
                            }
                            else
                            {
                                realBall.Selected = BallGameManager.DataPool.CheckIfCanSelected(realBall);
                                CheckUIAndBallDistance(realBall.gameObject);
                            }
                        }
                    }
                    else if (type == ObjectType.Block)
                    {
                        BlockBase block = ball as BlockBase;
                        BlockType blockType = block.GetBlockType();

                        // Jelly is the only block type that can be selected, and it follows the
                        // same first-versus-later rules as balls.
                        if (blockType == BlockType.Jelly)
                        {
                            if (BallGameManager.DataPool.SelectedBallCount < 1)
                            {
                                if(BallGameManager.isGuide)
                                {
                                    block.Selected = BallGameManager.DataPool.CheckIfCanSelected(block);
                                    return;
                                }
                                CheckUIAndBallDistance(block.gameObject);
                                block.Selected = true;
                                return;
                            }
                            else
                            {
                                block.Selected = BallGameManager.DataPool.CheckIfCanSelected(block);
                                CheckUIAndBallDistance(block.gameObject);
                            }
                        }

                    }
                }
                // Runs for any scene hit that reaches this point, passing the cursor's world
                // position.
                BallGameManager.DataPool.CheckIfMouseOutRange(m_SceneRootCamera.ScreenToWorldPoint(Input.mousePosition));
            }
        }
        /// <summary>
        /// Set by BeginUseProps when a prop button is pressed. The first SaveSprite call in props
        /// mode after that press is skipped and clears the flag.
        /// </summary>
        private bool isButtonClicked;
        /// <summary>
        /// On release in props mode, applies the active prop. Otherwise it decides what the current
        /// selection becomes. Clicks are ignored while a prop animation is playing.
        /// </summary>
        private void SaveSprite()
        {
            if(BallGameManager.isPropsMode)
            {
                if(isButtonClicked)
                {
                    isButtonClicked = false;
                    return;
                }
                if(BallGameManager.mPropsManager.CheckIfPlayingAnim())//正在执行动画不让点
                {
                    return;
                }
                Ray ray = m_SceneRootCamera.ScreenPointToRay(Input.mousePosition);
                Physics.Raycast(ray, out Hit, 100f);
                if (Hit.collider != null)//使用道具
                {
                    // Hitting one of the choice objects ends the prop choice. The object's name is
                    // parsed as an integer and cast to BallIcon.
                    if(BallGameManager.mBallGameSceneManager.IfChoosedObj(Hit.collider.gameObject))
                    {
                        BallIcon icon = (BallIcon)(int.Parse(Hit.collider.gameObject.name));
                        BallGameManager.mBallGameSceneManager.OnPropsChooseFinished(icon);
                        return;
                    }
                    BallObjectBase obj = Hit.collider.transform.GetComponent<BallObjectBase>();
                    if(obj == null)
                    {
                        obj = Hit.collider.transform.parent.GetComponent<BallObjectBase>();
                    }
                    if(obj != null)
                    {
                        // With the brush prop, a tap after it has already been used cancels it
                        // instead of applying it again.
                        if(BallGameManager.mPropsManager.GetPropsType() == BallGamePropsType.Props_Brush && BallGameManager.mPropsManager.CheckIsHaveUse())//如果已经使用了道具，直接取消
                        {
                            BallGameManager.mPropsManager.CancelUse();
                            return;
                        }
                        List<BallObjectBase> objs = new List<BallObjectBase>();
                        if (BallGameManager.mPropsManager.CheckIsCanUseOn(obj))
                        {
                            if (!objs.Contains(obj))
                            {
                                objs.Add(obj);
                            }
                            // Applies the prop to the single object that was tapped.
                            BallGameManager.mPropsManager.UseOn(objs);
                            return;
                        }
                    }
                    
                }
                // A tap that applied nothing cancels a prop that is still pending.
                if (BallGameManager.mPropsManager.CheckIsBeProps() == true)
                {
                    BallGameManager.mPropsManager.CancelUse();
                }
                return;
            }
            int count = BallGameManager.DataPool.SelectedBallCount;
            // In guide mode, a selection shorter than the step requires re-enables selection and
            // returns without saving. Update still clears the selection right after this.
            if (BallGameManager.isGuide == true && count < BallGameManager.mBallGameGuideManager.GetCurrentStepGuideBallCount())
            {
                BallGameManager.DataPool.CanSelection = true;
                return;
            }
            else if (count == 1 && BallGameManager.isGuide == true && BallGameManager.mBallGameGuideManager.IsPropsGuideMode())
            {
                BallGameManager.DataPool.SaveSelectedBall();
            }
            else if (BallGameManager.DataPool.HasSpecialBallSelected && count == 1 && !BallGameManager.DataPool.HasColorBallSelected())
            {
                BallGameManager.DataPool.SaveSelectedBall();
            }
            else if (count == 2 && BallGameManager.DataPool.HasColorBallSelected() == true)
            {
                BallGameManager.DataPool.SaveSelectedBall();
            }
            else
            {
                // Three or more balls are saved, and the special ball is spawned before the save.
                // Two or more color balls only log. 4–5 balls make a bomb, 8 or more a color ball,
                // and 6–7 a big cross; 3 balls make nothing extra. For example, 5 balls create a
                // bomb and then SaveSelectedBall runs. Fewer than 3 balls are cleared.
                if (count >= 3)
                {
                    if (BallGameManager.DataPool.GetBallInSelectionByType<ColorBall>(typeof(ColorBall)).Count >= 2)
                    {
                        Game.Log("Remove All");
                    }
                    else if (count == 4 || count == 5)
                    {
                        CreateBomb();
                    }
                    else if (count >= 8)
                    {
                        CreateColor();
                    }
                    else if (count >= 6)
                    {
                        CreateCross(CrossBallType.BigCross);
                    }
                    BallGameManager.DataPool.SaveSelectedBall();
                }
                else
                {
                    BallGameManager.DataPool.ClearSelect();
                }
            }

            // Selection is re-enabled only while moves have not passed the limit. Otherwise
            // CanSelection keeps whatever value the data pool left it with.
            if (BallGameManager.DataPool.Times <= BallGameManager.DataPool.TotalTimes)
            {
                BallGameManager.DataPool.CanSelection = true;
            }
        }
        /// <summary>
        /// Maps the ball from the scene camera to the UI camera: its world position with z set to 0
        /// goes to screen space, then to UI world space. It hides the menu and top bar when the
        /// ball is within MaxBallHideMenuDis of the menu button, or above the score's y minus
        /// MaxBallHideTopBarDis. For example, with the score at y 1.0 and a distance of 0.2, any
        /// ball above y 0.8 hides them.
        /// </summary>
        private void CheckUIAndBallDistance(GameObject ball)
        {
            Vector3 visualbllPos = new Vector3(ball.transform.position.x,ball.transform.position.y,0);
            Vector3 screenPoint = Game.GameConfig.m_SceneCamera.WorldToScreenPoint(visualbllPos);
            Vector3 uiBallPos = Game.GameConfig.m_UICamera.ScreenToWorldPoint(screenPoint);

            Vector3 menuPos = m_MenuBtn.transform.position;
            Vector3 scorePos = m_Score.transform.position;
            if(Vector3.Distance(uiBallPos,menuPos)<= BallGameDefine.MaxBallHideMenuDis)
            {
                ShowOrHideMenuAndTopBar(false);
            }
            else
            {
                if(uiBallPos.y> scorePos.y - BallGameDefine.MaxBallHideTopBarDis)
                {
                    ShowOrHideMenuAndTopBar(false);
                }
            }
        }
        private void CreateColor()
        {
            // The color ball appears on the selected ball nearest the cursor. If no selected ball
            // is found, it appears at the cursor's world point.
            Vector3 pos = m_SceneRootCamera.ScreenToWorldPoint(Input.mousePosition);
            BallObjectBase order = BallGameManager.DataPool.GetNearestSelectedBall(pos);
            if (order != null)
            {
                pos = order.transform.position;
            }

            // Called whether or not a nearest ball was found, unlike in CreateBomb and
            // CreateCross.
            BallGameManager.DataPool.ReSortSelectedBall(order);
            GameObject color = BallGameManager.mFactory.CreateColorBall();
            color.transform.position = new Vector3(pos.x, pos.y, 0);
            color.transform.parent = Spawn.transform;
        }
              
        private void CreateBomb()
        {
            //bomb
            ObjectColor color = BallGameManager.DataPool.GetSelectedBallColor();
            // No bomb is spawned without a selection color, but SaveSprite still saves the
            // selection afterwards.
            if (color == ObjectColor.None)//如果为灰的为空的，直接return
            {
                return;
            }
            Vector3 pos = m_SceneRootCamera.ScreenToWorldPoint(Input.mousePosition);
            // The bomb takes the nearest selected ball's position, and that ball is passed to
            // ReSortSelectedBall.
            BallObjectBase order = BallGameManager.DataPool.GetNearestSelectedBall(pos);
            if (order != null)
            {
                pos = order.transform.position;
                BallGameManager.DataPool.ReSortSelectedBall(order);
            }
            GameObject bomb = BallGameManager.mFactory.CreateBombBall(color);
            bomb.transform.position = new Vector3(pos.x, pos.y, 0);
            bomb.transform.parent = Spawn.transform;
        }

      
        private void CreateCross(CrossBallType type)
        {
            //cross
            ObjectColor color = BallGameManager.DataPool.GetSelectedBallColor();
            // Same rule as CreateBomb: a selection with no color spawns no cross.
            if (color == ObjectColor.None)//如果为灰的为空的，直接return
            {
                return;
            }
            Vector3 pos = m_SceneRootCamera.ScreenToWorldPoint(Input.mousePosition);

            BallObjectBase order = BallGameManager.DataPool.GetNearestSelectedBall(pos);
            if (order != null)
            {
                pos = order.transform.position;
                BallGameManager.DataPool.ReSortSelectedBall(order);
            }

            // z is set to 0 so the new ball lies in the play plane, and it is parented under Spawn
            // like the other special balls.
            GameObject cross = BallGameManager.mFactory.CreateCrossBall(type, color);
            cross.transform.position = new Vector3(pos.x, pos.y, 0);
            cross.transform.parent = Spawn.transform;
        }
        
        private IEnumerator ShowMenu()
        {
            yield return new WaitForSeconds(1f);
            // One second after a release, the menu and top bar fade back in, unless props mode is
            // active or the menu fade object is already active.
            if(BallGameManager.isPropsMode != true && m_MenuAlpha != null && m_MenuAlpha.gameObject.activeSelf == false)
            {
                ShowOrHideMenuAndTopBar(true);
            }
        }
        /// <summary>
        /// Showing does nothing in guide mode. The menu part is only touched when the level's
        /// BallNewplayer is "-1" or the player's last level is beyond this one; the top bar is
        /// always touched. Showing fades in over 2 seconds with PlayForward. Hiding fades out over
        /// 0.5 seconds with PlayReverse.
        /// </summary>
        public void ShowOrHideMenuAndTopBar(bool isShow)
        {
            int id = BallGameManager.DataPool.LevelID;

            if(isShow)
            {
                if(BallGameManager.isGuide)
                {
                    return;
                }
                if (DataTable.GetFubenCityByID(id).BallNewplayer == "-1" || (LevelDataManager.GetLastLevel() > id))
                {
                    if (m_MenuAlpha.gameObject.activeSelf == false)
                    {
                        m_MenuAlpha.gameObject.SetActive(true);
                    }
                    if(m_MenuBtn.gameObject.activeSelf == false)
                    {
                        m_MenuBtn.gameObject.SetActive(true);
                    }
                    m_MenuAlpha.enabled = true;
                    m_MenuAlpha.duration = 2f;
                    m_MenuAlpha.PlayForward();
                }
                if (m_TopBar.gameObject.activeSelf == false)
                {
                    m_TopBar.gameObject.SetActive(true);
                }
                m_TopBar.gameObject.SetActive(true);
                m_TopBar.enabled = true;
                m_TopBar.duration = 2f;
                m_TopBar.PlayForward();

            }
            else
            {
                // Objects are activated even when hiding, so the reverse fade has something to
                // play on. OnBtnTweenAlphaFinished is the method here that deactivates an object
                // once its alpha reaches 0.
                if (DataTable.GetFubenCityByID(id).BallNewplayer == "-1" || (LevelDataManager.GetLastLevel() > id))
                {
                    if (m_MenuAlpha.gameObject.activeSelf == false)
                    {
                        m_MenuAlpha.gameObject.SetActive(true);
                    }
                    if(m_MenuBtn.gameObject.activeSelf == false)
                    {
                        m_MenuBtn.gameObject.SetActive(true);
                    }
                    m_MenuAlpha.enabled = true;
                    m_MenuAlpha.duration = 0.5f;
                    m_MenuAlpha.PlayReverse();
                }
                if (m_TopBar.gameObject.activeSelf == false)
                {
                    m_TopBar.gameObject.SetActive(true);
                }
                m_TopBar.enabled = true;
                m_TopBar.duration = 0.5f;
                m_TopBar.PlayReverse();
            }
        }
        #endregion
        #region GameController

        private void WaitForGameResult(EventDefine eventDefine,object[] args)
        {
            // args[0] must hold a BallGameStatus; an empty array only logs an error.
            if (args.Length < 1)
            {
                Game.LogError("Result Error");
                return;
            }

            BallGameStatus result = (BallGameStatus)args[0];
            // Unity's overloaded null check reports a destroyed component as null, so no coroutine
            // is started on a window that has already been torn down.
            if (this != null && this.gameObject != null)//回主菜单的时候会出空指针
            {
                StartCoroutine(WaitingResult(result));
            }
        }
        /// <summary>
        /// Waits 0.75 seconds before passing the status on to OnGameSuccess, whatever that status
        /// is.
        /// </summary>
        private IEnumerator WaitingResult(BallGameStatus result)
        {
            yield return new WaitForSeconds(.75f);
            BallGameManager.OnGameSuccess(result);
        }

        public void TimesUpdate(EventDefine eventDefine, object[] args)  
        {
            // Remaining moves; for example, TotalTimes 20 and Times 15 give 5.
            int remainTimes = BallGameManager.DataPool.TotalTimes - BallGameManager.DataPool.Times;
            if (m_Times != null)
            {
                
                m_TimesFiveStep.text = remainTimes.ToString();
                // While m_Times is visible, its text is stepped down by OnTimeTweenScaleFinished
                // rather than set here.
                if (!m_Times.gameObject.activeSelf)
                {
                    m_Times.text = remainTimes.ToString();
                }
                // At exactly five moves left, the counter switches to the five-step label. If the
                // level has more than five moves and no result is showing, the selection is
                // cleared and the banner slides in. This branch returns early, so the fire-ball
                // and move checks below are skipped for this update.
                if (remainTimes == 5 && BallGameManager.isBeAutoSave == false)//5步自动显示最后一步提示
                {
                    m_Times.gameObject.SetActive(false);
                    m_TimesFiveStep.gameObject.SetActive(true);

                    if (BallGameManager.DataPool.TotalTimes > 5 && m_ResultRoot.transform.childCount == 0)//防止重复动画+判断通关时是否播放
                    {
                        BallGameManager.DataPool.ClearSelect();
                        m_LastFiveStepObj.SetActive(true);
                        m_LastFiveLabel.text = Game.Globalization.GetWord(LanguageIDDefine.LastFiveStep);
                        TweenPosition[] tweens = m_LastFiveStepObj.GetComponents<TweenPosition>();
                        for(int i=0;i<tweens.Length;i++)
                        {
                            // Both slide tweens keep their own x and take the banner's current y
                            // and z.
                            tweens[i].from = new Vector3(tweens[i].from.x, m_LastFiveStepObj.transform.localPosition.y, m_LastFiveStepObj.transform.localPosition.z);
                            tweens[i].to = new Vector3(tweens[i].to.x, m_LastFiveStepObj.transform.localPosition.y, m_LastFiveStepObj.transform.localPosition.z);
                        }
                        // Plays whichever tween starts off-screen to the left (x below -900) as
                        // the slide-in. The code reads at least two TweenPosition components.
                        if(tweens[0].from.x<-900f)
                        {
                            tweens[0].enabled = true;
                            tweens[0].ResetToBeginning();
                            tweens[0].PlayForward();
                        }
                        else if(tweens[1].from.x< -900f)
                        {
                            tweens[1].enabled = true;
                            tweens[1].ResetToBeginning();
                            tweens[1].PlayForward();
                        }
                    }
                    return;
                }
                // During auto-save with moves left, the normal counter is shown with its pulse,
                // and the menu button is hidden.
                if (BallGameManager.isBeAutoSave == true && remainTimes>0)//新手引导修正
                {
                    m_Times.gameObject.SetActive(true);
                    m_TimesFiveStep.gameObject.SetActive(false);
                    m_Times.GetComponent<TweenScale>().enabled = true;
                    m_MenuBtn.SetActive(false);
                }

                // Above five, the pulse tween is enabled; its finish handler ticks the label down.
                // Between one and four moves, only the five-step text is updated.
                if (remainTimes > 5)
                {
                    m_Times.gameObject.SetActive(true);
                    m_TimesFiveStep.gameObject.SetActive(false);
                    m_Times.GetComponent<TweenScale>().enabled = true;
                }
                else if (remainTimes == 0)
                {
                    TweenScale tweenScale = m_Times.GetComponent<TweenScale>();
                    if(tweenScale!=null)
                    {
                        tweenScale.enabled = false;
                        m_Times.transform.localScale = Vector3.one;
                        tweenScale.from = Vector3.one;
                        tweenScale.to = new Vector3(1.5f, 1.5f, 1f);
                        tweenScale.ResetToBeginning();
                        tweenScale.enabled = true;
                        tweenScale.PlayForward();
                    }
                    m_TimesFiveStep.gameObject.SetActive(false);
                    m_MenuBtn.SetActive(false);
                }
                if(this!=null)
                {
                    StartCoroutine(CheckFireBall());
                    StartCoroutine(CheckTimes());
                }
            }
        }
        /// <summary>
        /// Called when the slide-in tween finishes. After one second, the tween whose start x is 0
        /// (starting on screen) is played to slide the banner out, checking index 1 first.
        /// </summary>
        public void OnFiveStepGoInFinished()
        {
            StartCoroutine(FiveStepWait());
        }
        private IEnumerator FiveStepWait()
        {
            yield return new WaitForSeconds(1);
            TweenPosition[] tweens = m_LastFiveStepObj.GetComponents<TweenPosition>();
            if(tweens[1].from.x ==0f)
            {
                tweens[1].enabled = true;
                tweens[1].ResetToBeginning();
                tweens[1].PlayForward();
            }
            else if(tweens[0].from.x == 0f)
            {
                tweens[0].enabled = true;
                tweens[0].ResetToBeginning();
                tweens[0].PlayForward();
            }
        }
        /// <summary>
        /// Resets and disables every slide tween, parks the banner at x -1000 and hides it, ready
        /// for the next slide-in.
        /// </summary>
        public void OnFiveStepGoOutFinished()
        {
            TweenPosition[] tweens = m_LastFiveStepObj.GetComponents<TweenPosition>();
            for(int i=0;i<tweens.Length;i++)
            {
                tweens[i].ResetToBeginning();
                tweens[i].enabled = false;
            }
            m_LastFiveStepObj.transform.localPosition = new Vector3(-1000, m_LastFiveStepObj.transform.localPosition.y, m_LastFiveStepObj.transform.localPosition.z);
            m_LastFiveStepObj.SetActive(false);
        }
        /// <summary>
        /// Waits longer on levels that watch GlassBall. Times is read only after the wait, so moves
        /// made during the delay count. Once moves have run out and the game is neither paused nor
        /// auto-saving, the remaining special balls are checked.
        /// </summary>
        IEnumerator CheckTimes()
        {
            float waitTime = BallGameDefine.NoTimeCheckSpecialBallTime;
            if(BallGameManager.DataPool.mTypeManager.IsWatched(typeof(GlassBall)))
            {
                waitTime = BallGameDefine.NoTimeCheckTime_GlassBallGame;
            }
            yield return new WaitForSeconds(waitTime);
            int Times = BallGameManager.DataPool.Times;
            if(Times>= BallGameManager.DataPool.TotalTimes && !BallGameManager.IsPause && !BallGameManager.isBeAutoSave)
            {
                BallGameManager.DataPool.NoTimeCheckSpecialBall();
            }
        }
        /// <summary>
        /// After 0.3 seconds, normal balls are fired unless a fire ball has been saved.
        /// </summary>
        IEnumerator CheckFireBall()
        {
            //检查火球
            yield return new WaitForSeconds(0.3f);
            if (!BallGameManager.DataPool.CheckHasFireBallSaved())
            {
                BallGameManager.DataPool.FireGeneralBalls();
            }
        }
        private void ScoreChanged(EventDefine eventDefine,object[] args)  
        {
            // The numerator here is the type manager's Score, shown over the total still needed.
            m_Score.text = BallGameManager.DataPool.mTypeManager.Score.ToString() + "/" + BallGameManager.DataPool.mTypeManager.GetTotalNeedKill().ToString();
        }
        #endregion
        #region GameProps
        /// <summary>
        /// Ignored in guide, auto-save, pause or props mode, and while the menu background is open.
        /// The prop type is the clicked button's name parsed as an integer; it stays 1 if no button
        /// matches. All prop colliders are disabled until RefreshPropsCount turns them back on.
        /// </summary>
        private void OnUseGameProps(GameObject props)
        {
            if(BallGameManager.isGuide || BallGameManager.isBeAutoSave || BallGameManager.IsPause || BallGameManager.isPropsMode)
            {
                return;
            }
            if(m_BG.activeSelf)
            {
                return;
            }
            int propsType = 1;
            for(int i=0;i<m_Props.Length;i++)
            {
                if(m_Props[i]==props)
                {
                    propsType = int.Parse(m_Props[i].name);
                }
                m_Props[i].GetComponent<BoxCollider>().enabled = false;//防止多次点击
            }
            BeginUseProps((BallGamePropsType)propsType);
        }
        /// <summary>
        /// Sets isButtonClicked, hides the menu, top bar and move counter, then hands control to
        /// the props manager. QuitPropsMode reverses these steps and refreshes the counts.
        /// </summary>
        private void BeginUseProps(BallGamePropsType props)
        {
            isButtonClicked = true;
            ShowOrHideMenuAndTopBar(false);
            m_TimesObj.SetActive(false);
            BallGameManager.mPropsManager.OnGameUseProps(props);
        }
        public void QuitPropsMode()
        {
            ShowOrHideMenuAndTopBar(true);
            m_TimesObj.SetActive(true);
            RefreshPropsCount(EventDefine.BallGameRefreshPropsCount,null);
        }
        /// <summary>
        /// For each prop button, reads the stock by the type parsed from its name. A count of zero
        /// or less hides the count label, shows the plus button and disables the collider. A
        /// positive count hides the plus button, shows the count and enables the collider, except
        /// in props-guide mode. ShowPropTip uses the plus button's visibility to tell which props
        /// are in stock.
        /// </summary>
        public void RefreshPropsCount(EventDefine e,object[] args)
        {
            //更新数量和加号隐藏
            for (int i = 0; i < m_Props.Length; i++)
            {
                if (m_Props[i] != null)
                {
                    int count = Game.DataPool.GetPropsCountByType((BallGamePropsType)(int.Parse(m_Props[i].name)));
                    if (count <= 0)
                    {
                        if (m_PropsCount[i] != null)//隐藏之前会报null.setactive(false) 故此判断一下
                        {
                            m_PropsCount[i].gameObject.SetActive(false);
                        }
                        if (m_PropsAdd[i] != null)
                        {
                            m_PropsAdd[i].SetActive(true);
                        }
                        if (m_Props[i] != null)
                        {
                            m_Props[i].GetComponent<BoxCollider>().enabled = false;
                        }
                    }
                    else
                    {
                        if (m_PropsAdd[i] != null)
                        {
                            m_PropsAdd[i].SetActive(false);
                        }
                        if (m_PropsCount[i] != null)
                        {
                            m_PropsCount[i].gameObject.SetActive(true);
                        }
                        if (m_PropsCount[i] != null)
                        {
                            m_PropsCount[i].text = count.ToString();
                        }
                        if (m_Props[i] != null)
                        {
                            if(BallGameManager.isGuide && BallGameManager.mBallGameGuideManager.IsPropsGuideMode())
                            {
                                continue;
                            }
                            m_Props[i].GetComponent<BoxCollider>().enabled = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Ignored under the same conditions as OnUseGameProps. The shop tab id is the parent
        /// object's name parsed as an integer. If the diamonds cover the tab's price, the purchase
        /// box opens under the widget root with the widget background shown. Otherwise, the
        /// buy-confirm box opens under m_BoxRoot.
        /// </summary>
        private void OnAddProps(GameObject go)
        {
            if (BallGameManager.isGuide || BallGameManager.isBeAutoSave || BallGameManager.IsPause || BallGameManager.isPropsMode)
            {
                return;
            }
            if(m_BG.activeSelf)
            {
                return;
            }
            int id = int.Parse(go.transform.parent.name);
            if (Game.DataPool.DiamondCount >= DataPool.GetShopTab((BallGameDefine.ShopTabItem)id).PriceDiamond)
            {
                Game.GameConfig.m_WidgetBG.SetActive(true);
                GameObject shopBox = Game.UIManager.ShowUIItem(UINames.PropShopBox);
                shopBox.transform.parent = Game.GameConfig.m_WidgetRoot;
                // After reparenting, local position and scale are reset so the box sits centered
                // at unit scale under its new parent.
                shopBox.transform.localPosition = Vector3.zero;
                shopBox.transform.localScale = Vector3.one;
                shopBox.GetComponent<PropShopBox>().Init(id);
            }
            else
            {
                GameObject box = Game.UIManager.ShowUIItem(UINames.BuyConfirm);
                box.transform.parent = m_BoxRoot;
                box.transform.localPosition = Vector3.zero;
                box.transform.localScale = Vector3.one;
                BallGameDefine.ShopTabItem item = (BallGameDefine.ShopTabItem)id;
                box.GetComponent<BuyConfirm>().Init(item);
                return;
            }
        }
        #endregion
        /// <summary>
        /// Two-phase pulse on the move counter, whose text must parse as an integer. When the grow
        /// phase (from.x 1) ends, the label drops by one but not below the real remaining count,
        /// and the tween is set to shrink back. When the shrink phase ends, the grow direction is
        /// restored, and it replays only while the label is still above the real count. For
        /// example, label 12 and real 9 step 11, 10, 9, then stop.
        /// </summary>
        public void OnTimeTweenScaleFinished(GameObject scaleObj)
        {
            TweenScale scale = scaleObj.GetComponent<TweenScale>();

            scale.enabled = false;

            int originTime = int.Parse(m_Times.text);
            int realTime = BallGameManager.DataPool.TotalTimes - BallGameManager.DataPool.Times;
            if (scale.from.x == 1f)
            {
                int time = originTime - 1;
                if(originTime<=realTime)
                {
                    time = realTime;
                }
                m_Times.text = time.ToString();
                scale.from = scale.to;
                scale.to = Vector3.one;
                scale.ResetToBeginning();
                scale.enabled = true;
                scale.PlayForward();
            }
            else
            {
                scale.to = scale.from;
                scale.from = Vector3.one;
                scale.ResetToBeginning();
                if(originTime>realTime)
                {
                    scale.enabled = true;
                    scale.PlayForward();
                }
            }
        }
        /// <summary>
        /// Removes exactly the four handlers registered in Start.
        /// </summary>
        public void OnDestroy()
        {
            Game.Event.UnregisterEventHandler(EventDefine.BallGameTimesUpdated, TimesUpdate);
            Game.Event.UnregisterEventHandler(EventDefine.BallGameScoreChanged, ScoreChanged);
            Game.Event.UnregisterEventHandler(EventDefine.BallGameResultWait, WaitForGameResult);
            Game.Event.UnregisterEventHandler(EventDefine.BallGameRefreshPropsCount, RefreshPropsCount);
        }
        
    }
}
