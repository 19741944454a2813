/*
 * Runs one prop use on the ball board. Init registers for the props-used event, sets the manager's
 * isPropsMode and creates the matching PropsBase subclass. The prop then either acts at once
 * (IsAutoUse) or highlights its candidate balls and waits for UseOn with the player's targets.
 * QuitPropsMode undoes all of this: it unregisters the handler, hides the mask and every
 * highlight, drops the prop and notifies listeners and the game window. The scene's GuideBgMask
 * being active is what CheckIsBeProps reads as an active prop use.
 */
using System;
using System.Collections.Generic;
using Framework.Event;
using UnityEngine;
using EventDefine = Framework.Event.EventDefine;

namespace BallGame
{
    public class BallGamePropsManager
    {
        /// <summary>
        /// Null outside a prop use; CheckIsHaveUse, CheckIsAimBall and CheckHasCanUseTo read it
        /// without a null check, so call them only between Init and QuitPropsMode.
        /// </summary>
        private PropsBase mProps;

        //点选的球的集合
        private List<BallObjectBase> mAimBalls = new List<BallObjectBase>();

        /// <summary>
        /// An unlisted type leaves mProps unchanged while the event handler and isPropsMode are
        /// still set.
        /// </summary>
        private void Init(BallGamePropsType propsType)
        {
            Game.Event.RegisterEventHandler(EventDefine.BallGameOnPropsUsed, OnPropsUsed);
            BallGameManager.Instance.isPropsMode = true;
            //开始道具使用模式
            switch (propsType)
            {
                case BallGamePropsType.Props_Pin:
                    mProps = new PropsPin();
                    break;
                case BallGamePropsType.Props_Brush:
                    mProps = new PropsBrush();
                    break;
                case BallGamePropsType.Props_Hammer:
                    mProps = new PropsHammer();
                    break;
                case BallGamePropsType.Props_Cross:
                    mProps = new PropsCross();
                    break;
                case BallGamePropsType.Props_Bomb:
                    mProps = new PropsBomb();
                    break;
                case BallGamePropsType.Props_Color:
                    mProps = new PropsColor();
                    break;
                case BallGamePropsType.Props_NewHammer:
                    mProps = new PropsNewHammer();
                    break;
                case BallGamePropsType.Props_Refresh:
                    mProps = new PropsRefresh();
                    break;
                case BallGamePropsType.Props_AddTimes:
                    mProps = new PropsAddTime();
                    break;
                default : 
                    break;
            }
        }

        /// <summary>
        /// 正常游戏使用道具
        /// </summary>
        public void OnGameUseProps(BallGamePropsType propsType)
        {
            Init(propsType);
            UseProps();
        }

        /// <summary>
        /// The guide skips the mask and candidate list and applies the prop straight to the given
        /// balls.
        /// </summary>
        public void OnGuideUseProps(BallGamePropsType propsType, List<BallObjectBase> aimBallList)
        {
            Init(propsType);
            if (mProps.IsAutoUse())
                mProps.AutoUse();
            else
                UseOn(aimBallList);
        }

        private void UseProps()
        {
            BallGameManager.Instance.mBallGameSceneManager.GuideBgMask.SetActive(true);
            if (mProps.IsAutoUse())
            {
                mProps.AutoUse();
            }
            else
            {
                // The candidate list is kept so that CheckIsCanUseOn can accept only those balls.
                mAimBalls = mProps.GetAimBallList();
                BallGameManager.Instance.mBallGameSceneManager.Spawn.ShowPropsMask(mAimBalls);
            }
        }

        public void CancelUse()
        {
            QuitPropsMode();
        }

        public void UseOn(List<BallObjectBase> aimBalls)
        {
            // A null or empty target list ends the prop use without applying it.
            if (aimBalls == null || aimBalls.Count <= 0)
            {
                QuitPropsMode();
                return;
            }

            mProps.UseOn(aimBalls);
        }

        public void QuitPropsMode()
        {
            Game.Event.UnregisterEventHandler(EventDefine.BallGameOnPropsUsed, OnPropsUsed);
            var sceneManager = BallGameManager.Instance.mBallGameSceneManager;
            sceneManager.GuideBgMask.SetActive(false);
            //退出道具使用模式
            BallGameManager.Instance.isPropsMode = false;


            #region 移除球的高亮标记
            // Every child under Spawn and IceRoot must carry a BallObjectStruct for its highlight
            // to be turned off.
            Transform ballTF = sceneManager.Spawn.transform;
            for (int i = ballTF.childCount - 1; i >= 0; i--)
            {
                ballTF.GetChild(i).GetComponent<BallObjectStruct>().m_HighLight.SetActive(false);
            }

            Transform iceTF = sceneManager.IceRoot.transform;
            for (int i = iceTF.childCount - 1; i >= 0; i--)
            {
                iceTF.GetChild(i).GetComponent<BallObjectStruct>().m_HighLight.SetActive(false);
            }           
            #endregion

            // Cleared before the quit event fires, so listeners see no active prop.
            mProps = null;
            Game.Event.Fire(EventDefine.BallGameQuitPropsMode);
            sceneManager.HidePropsChoose();
            BallGameManager.Instance.mBallWin.QuitPropsMode();
        }

        /// <summary>
        /// 使用道具的时候 检查小球是否可以使用道具
        /// </summary>
        public bool CheckIsCanUseOn(BallObjectBase aimBall)
        {
            // A ball qualifies only if it has a HighLight child, no target has been chosen yet,
            // and it is among the highlighted candidates.
            if (aimBall == null || aimBall.transform.FindChild("HighLight") == null)
                return false;
            if(CheckIsHaveUse())
                return false;
            return mAimBalls.Contains(aimBall);
        }

        public bool CheckIsBeProps()
        {
            if(BallGameManager.Instance.mBallGameSceneManager.GuideBgMask.activeSelf)
                return true;
            return false;
        }

        public bool CheckIsHaveUse()
        {
            if (mProps.aimBalls != null && mProps.aimBalls.Count > 0)
                return true;
            return false;
        }

        public bool CheckIsAimBall(BallObjectBase ball)
        {
            if (mProps.aimBalls != null && mProps.aimBalls.Contains(ball))
                return true;
            return false;
        }

        public bool CheckHasCanUseTo()
        {
            return mProps.aimBalls.Count > 0;
        }

        /// <summary>
        /// Only Pin, Brush and Hammer are told apart; any other prop, or none, is reported as
        /// Props_Pin.
        /// </summary>
        public BallGamePropsType GetPropsType()
        {
            if (mProps is PropsPin)
                return BallGamePropsType.Props_Pin;
            if (mProps is PropsBrush)
                return BallGamePropsType.Props_Brush;
            if (mProps is PropsHammer)
                return BallGamePropsType.Props_Hammer;
            return BallGamePropsType.Props_Pin;
        }

        /// <summary>
        /// Handler for BallGameOnPropsUsed; does nothing once the prop has been dropped.
        /// </summary>
        public void OnPropsUsed(Framework.Event.EventDefine e, object[] args)
        {
            if (mProps != null)
                mProps.BeginUse();
        }

        public bool CheckIfPlayingAnim()
        {
            if (mProps == null)
                return false;
            return mProps.isPlayingAnim;
        }

        /// <summary>
        /// Marks the prop's animation as done and lets it finish its effect.
        /// </summary>
        public void AnimPlayFinished()
        {
            if (mProps != null)
            {
                mProps.isPlayingAnim = false;
                mProps.OnUseFinished();
            }
        }
    }
}
