/*
 * Runs the step-by-step tutorial of a ball game level. Init turns off every enabled, active NGUI
 * collider, loads guide data for the current level and starts at save step 1. Each step spawns the
 * guide balls, shows the mask, then the guide widget and an animated pointing hand that moves
 * between that step's objects. OnGuideBallSaved advances the step; once the ball steps run out, it
 * either shows one more box after a one-second wait or ends the guide and re-enables the colliders
 * it turned off. The hand's name string holds the two list indexes it is moving between.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Framework.Data;

namespace BallGame
{
    public class BallGameGuideManager
    {
        /// <summary>
        /// 1-based index of the current guide step. It looks up that step's objects, object count
        /// and widget text in m_GuideData.
        /// </summary>
        private int m_GuideSaveStep;

        public int GuideSaveStep
        {
            get { return m_GuideSaveStep; }
            private set { m_GuideSaveStep = value; }
        }

        /// <summary>
        /// Current guide phase. The setter logs every change.
        /// </summary>
        private BallGameGuideStep m_Step;
        public BallGameGuideStep GuideTotalStep
        {
            get
            {
                return m_Step;
            }
            set
            {
                Game.Log("BallGame Guide Step Changed From : " + m_Step.ToString() + " To " + value.ToString());
                m_Step = value;
            }
        }

        /// <summary>
        /// Set while the guide waits for the player to use guideProps, and cleared once the prop is
        /// applied.
        /// </summary>
        bool isPropsGuide = false;

        BallGamePropsType guideProps;

        /// <summary>
        /// Must run before the other members, since it creates m_GuideData. Enabled, active
        /// colliders under the NGUI root are turned off and remembered in hidedObj, so
        /// OnGuideFinished turns back on exactly those and leaves the ones that were already off
        /// alone.
        /// </summary>
        public void Init()
        {
            GuideTotalStep = BallGameGuideStep.BeingInit;
            GuideSaveStep = 1;
            isPropsGuide = false;
            if (m_GuideData == null)
            {
                m_GuideData = new BallGameGuideData();
            }
            m_GuideData.Init(BallGameManager.Instance.DataPool.LevelID);
            // A fresh list is created here because OnGuideFinished sets the field to null.
            hidedObj = new List<Collider>();
            Collider[] nguiChildColliders = Game.GameConfig.m_NGUIRoot.GetComponentsInChildren<Collider>();
            for (int i = 0; i < nguiChildColliders.Length; i++)
            {
                if (nguiChildColliders[i].enabled && nguiChildColliders[i].gameObject.activeInHierarchy)
                {
                    nguiChildColliders[i].enabled = false;
                    hidedObj.Add(nguiChildColliders[i]);
                }
            }
            BeginGuide();
        }

        private void BeginGuide()
        {
            GuideSaveStep = 1;
            GenerateGuideBalls();
        }

        private void GenerateGuideBalls()
        {
            GuideTotalStep = BallGameGuideStep.BeingInit;
            // The next phase begins only from the spawn callback, OnGenerateGuideBallFinished.
            BallGameManager.Instance.mBallGameSceneManager.Spawn.CreateGuideBall(m_GuideData.GetBallColorIndex(), m_GuideData.GuideStepBalls,
                OnGenerateGuideBallFinished);
        }

        private void OnGenerateGuideBallFinished()
        {
            ShowGuideMask(GuideSaveStep);
        }

        private void ShowGuideMask(int Step = 1)
        {
            // Hides the hand while the mask for the new step appears; BeginGuideHand shows it
            // again.
            BallGameManager.Instance.mBallGameSceneManager.GuideHand.SetActive(false);
            GuideTotalStep = BallGameGuideStep.ShowBallMask;
            BallGameManager.Instance.mBallGameSceneManager.Spawn.ShowGuideMask(Step);
        }

        /// <summary>
        /// Callback after the mask is shown: opens this step's widget and starts the hand.
        /// </summary>
        public void OnShowGuideMaskFinished()
        {
            ShowGuideBox();
            BeginGuideHand();
        }

        private void ShowGuideBox()
        {
            Game.UIManager.CloseWidget();
            var guideWidget = Game.UIManager.ShowWidget(UINames.GuideWidget, true) as GuideWidget;
            guideWidget.Init(m_GuideData.GetGuideInforTabIDByStep(GuideSaveStep));
        }

        public int GetCurrentStepGuideBallCount()
        {
            return m_GuideData.GetGuideBallCount(GuideSaveStep);
        }

        /// <summary>
        /// Prop guides show the widget but no hand. The prop is remembered for OnPropsGuideClicked
        /// and OnPropsGuideUse.
        /// </summary>
        public void OnShowPropsGuideMaskFinished(BallGamePropsType props)
        {
            isPropsGuide = true;
            guideProps = props;
            ShowGuideBox();
        }

        public void OnPropsGuideClicked()
        {
            // Registered first so that OnPropsUseFinished runs when props mode ends.
            Game.Event.RegisterEventHandler(Framework.Event.EventDefine.BallGameQuitPropsMode, OnPropsUseFinished);
            Game.UIManager.CloseWidget();
            switch (guideProps)
            {
                // Cross, bomb, colour and hammer props advance the step at once; refresh and
                // add-times are applied through OnPropsGuideUse.
                case BallGamePropsType.Props_Cross:
                case BallGamePropsType.Props_Bomb:
                case BallGamePropsType.Props_Color:
                case BallGamePropsType.Props_NewHammer:
                    OnGuideBallSaved();
                    break;
                case BallGamePropsType.Props_Refresh:
                case BallGamePropsType.Props_AddTimes:
                    OnPropsGuideUse();
                    break;
                default:
                    break;
            }
        }


        public bool IsPropsGuideMode()
        {
            return isPropsGuide;
        }

        public void OnPropsGuideUse()
        {
            isPropsGuide = false;
            BallGameManager.Instance.mPropsManager.OnGuideUseProps(guideProps, null);
        }

        /// <summary>
        /// Applies the guided prop only to an object that belongs to the current step. For any
        /// other object the widget is still closed and the prop flag cleared, but no prop is used.
        /// </summary>
        public void OnPropsGuideUseOn(BallObjectBase ball)
        {
            Game.UIManager.CloseWidget();
            isPropsGuide = false;
            if (CheckBallIsGuideBall(ball))
            {
                List<BallObjectBase> tempList = new List<BallObjectBase>();
                tempList.Add(ball);
                BallGameManager.Instance.mPropsManager.OnGuideUseProps(guideProps, tempList);
            }
        }

        /// <summary>
        /// Unregisters itself so it runs once per registration, shows the background mask again and
        /// advances the step.
        /// </summary>
        private void OnPropsUseFinished(Framework.Event.EventDefine e, object[] args)
        {
            Game.Event.UnregisterEventHandler(Framework.Event.EventDefine.BallGameQuitPropsMode, OnPropsUseFinished);
            BallGameManager.Instance.mBallGameSceneManager.GuideBgMask.SetActive(true);
            OnGuideBallSaved();
        }

        /// <summary>
        /// Example: with 3 ball steps, saving at step 3 makes GuideSaveStep 4. If
        /// GetGuideBoxCount() is at least 4, the guide is cleared and one more box appears after a
        /// one-second delay. Otherwise the guide is cleared and finished at once. Below the limit,
        /// the next step's mask is shown.
        /// </summary>
        public void OnGuideBallSaved()
        {
            GuideTotalStep = BallGameGuideStep.OnGuideBallSaved;
            GuideSaveStep = GuideSaveStep + 1;
            if (GuideSaveStep > m_GuideData.GuideStepBalls.Count)
            {
                if (m_GuideData.GetGuideBoxCount() >= GuideSaveStep)
                {
                    Game.UIManager.CloseWidget();
                    ClearGuide();
                    // The temporary object hosts the delay and is handed back to
                    // OnWaitToShowGuideBox, which destroys it.
                    GameObject tempObj = new GameObject();
                    CoroutineTools coroutine = tempObj.AddComponent<CoroutineTools>();
                    coroutine.Init(OnWaitToShowGuideBox, 1f, tempObj);
                    return;
                }
                ClearGuide();
                OnGuideFinished();
            }
            else
            {
                ShowGuideMask(GuideSaveStep);
            }
            Game.UIManager.CloseWidget();
        }

        void OnWaitToShowGuideBox(UnityEngine.Object arg1)
        {
            UnityEngine.Object.DestroyImmediate(arg1 as GameObject);
            ShowGuideBox();
        }

        /// <summary>
        /// Only records the phase; the signature matches an event handler.
        /// </summary>
        public void OnGuideCreateSpecialBall(Framework.Event.EventDefine eventDefine, object[] args)
        {
            GuideTotalStep = BallGameGuideStep.OnGuideCreateSpecialBall;
        }

        /// <summary>
        /// Leaves guide mode on the manager, hides the hand and calls the spawner's
        /// RemainBallCountWithoutDelay. Colliders are restored only in OnGuideFinished.
        /// </summary>
        private void ClearGuide()
        {
            BallGameManager.Instance.isGuide = false;
            BallGameManager.Instance.mBallGameSceneManager.GuideHand.SetActive(false);
            BallGameManager.Instance.mBallGameSceneManager.Spawn.RemainBallCountWithoutDelay();
        }

        private BallGameGuideData m_GuideData;
        List<Collider> hidedObj = new List<Collider>();

        /// <summary>
        /// Re-enables the saved colliders, skipping any that were destroyed meanwhile. It then
        /// releases the guide data, hides the background mask and tells the win logic to quit guide
        /// mode.
        /// </summary>
        public void OnGuideFinished()
        {
            for (int i = 0; i < hidedObj.Count; i++)
            {
                if (hidedObj[i] != null)
                {
                    hidedObj[i].enabled = true;
                }
            }
            hidedObj.Clear();
            hidedObj = null;
            m_GuideData.Destroy();
            BallGameManager.Instance.mBallGameSceneManager.GuideBgMask.SetActive(false);
            GuideTotalStep = BallGameGuideStep.OnGuideFinished;
            BallGameManager.Instance.mBallWin.QuitGuideMode();
        }

        /// <summary>
        /// Objects are matched by GameObject name, which must parse as an int. List entries of 100
        /// or more are guide table rows whose PosX is a block's name, so blocks match only through
        /// those, and balls named 100 or more never match. Example: with step list {3, 105}, a ball
        /// named 3 matches, and a block matches if row 105's PosX equals its name.
        /// </summary>
        public bool CheckBallIsGuideBall(BallObjectBase objBase)
        {
            List<int> ballNameList = m_GuideData.GetGuideBallsByStep(GuideSaveStep);
            int ballName = int.Parse(objBase.gameObject.name);
            if (objBase is BlockBase)
            {
                for (int i = 0; i < ballNameList.Count; i++)
                {
                    if (ballNameList[i] >= 100)
                    {
                        if (ballName == int.Parse(DataTable.GetBallgameGuideByID(ballNameList[i]).PosX))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            else
            {
                if (ballName >= 100)
                {
                    return false;
                }
                return ballNameList.Contains(ballName);
            }
        }

        #region GuideHand

        public void BeginGuideHand()
        {
            GuideTotalStep = BallGameGuideStep.OnShowGuideHand;
            GameObject hand = BallGameManager.Instance.mBallGameSceneManager.GuideHand;
            // "0-1" starts the hand moving from the step's first listed object towards the second.
            hand.name = "0-1";
            DoHandTween();
        }

        void DoHandTween()
        {
            BallGameSceneManager mSceneManager = BallGameManager.Instance.mBallGameSceneManager;
            GameObject hand = mSceneManager.GuideHand;
            // The two indexes are read back from the hand's name, for example "2-3".
            string[] targetPos = hand.name.Split('-');
            if (hand.GetComponent<TweenPosition>() != null)
            {
                // Removed immediately so the TweenPosition added below is the only one on the
                // hand.
                UnityEngine.Object.DestroyImmediate(hand.GetComponent<TweenPosition>());
            }
            List<int> ballNameList = m_GuideData.GetGuideBallsByStep(GuideSaveStep);
            int object1Name = ballNameList[int.Parse(targetPos[0])];
            Transform pos1 = null;
            // Entries of 100 or more resolve through the guide table to a block name under
            // IceRoot; the others are ball names under Spawn.
            if (object1Name >= 100)
            {
                object1Name = int.Parse(DataTable.GetBallgameGuideByID(object1Name).PosX);
                pos1 = mSceneManager.IceRoot.transform.FindChild(object1Name.ToString());
            }
            else
            {
                pos1 = mSceneManager.Spawn.transform.FindChild(object1Name.ToString());
            }
            // A missing target ends the guide.
            if (pos1 == null)
            {
                ClearGuide();
                OnGuideFinished();
                return;
            }
            hand.transform.position = new Vector3(pos1.position.x, pos1.position.y, hand.transform.position.z);
            // With one object the hand ping-pongs 0.4 units to its right and gets no finish
            // callback, so the cycle of pairs does not start.
            if (m_GuideData.GetGuideBallCount(GuideSaveStep) <= 1)
            {
                hand.SetActive(true);
                TweenPosition tweenPosition = hand.AddComponent<TweenPosition>();
                tweenPosition.from = new Vector3(pos1.position.x, pos1.position.y, hand.transform.position.z);
                tweenPosition.to = new Vector3(hand.transform.position.x + 0.4f, hand.transform.position.y, hand.transform.position.z);
                tweenPosition.duration = 1f;
                tweenPosition.style = UITweener.Style.PingPong;
                tweenPosition.enabled = true;
                return;
            }
            int object2Name = ballNameList[int.Parse(targetPos[1])];
            Transform pos2 = null;
            if (object2Name >= 100)
            {
                object2Name = int.Parse(DataTable.GetBallgameGuideByID(object2Name).PosX);
                pos2 = mSceneManager.IceRoot.transform.FindChild(object2Name.ToString());
            }
            else
            {
                pos2 = mSceneManager.Spawn.transform.FindChild(object2Name.ToString());
            }
            if (pos2 == null)
            {
                ClearGuide();
                OnGuideFinished();
                return;
            }
            // Two or more objects: a 0.5-second, one-way move from the first to the second, after
            // which OnHandTweenFinished picks the next pair.
            TweenPosition tween = hand.AddComponent<TweenPosition>();
            hand.SetActive(true);
            tween.from = new Vector3(pos1.position.x, pos1.position.y, hand.transform.position.z);
            tween.to = new Vector3(pos2.position.x, (pos2.position.y), hand.transform.position.z);
            tween.duration = 0.5f;
            tween.ResetToBeginning();
            tween.enabled= true;
            EventDelegate.Add(tween.onFinished, OnHandTweenFinished);
        }

        void OnHandTweenFinished()
        {
            GameObject hand = BallGameManager.Instance.mBallGameSceneManager.GuideHand;
            if (hand.GetComponent<TweenPosition>() != null)
            {
                UnityEngine.Object.Destroy(hand.GetComponent<TweenPosition>());
            }

            // Moves the pair one index along the list and turns around at either end. Example with
            // 4 objects: 0-1, 1-2, 2-3, then 3-2, 2-1, 1-0, then 0-1 again.
            string[] targetPos = hand.name.Split('-');
            int pos1 = int.Parse(targetPos[0]);
            int pos2 = int.Parse(targetPos[1]);
            int next1 = -1;
            int next2 = -1;
            if (pos2 < pos1)
            {
                //往回
                if (pos2 == 0)
                {
                    next1 = pos2;
                    next2 = pos1;
                }
                else
                {
                    next1 = pos1 - 1;
                    next2 = pos2 - 1;
                }
            }
            else
            {
                if (pos2 == m_GuideData.GetGuideBallCount(GuideSaveStep) - 1)
                {
                    next1 = pos2;
                    next2 = pos1;
                }
                else
                {
                    next1 = pos1 + 1;
                    next2 = pos2 + 1;
                }
            }
            hand.name = next1.ToString() + "-" + next2.ToString();
            DoHandTween();
        }
        #endregion
    }

}
