/*
 * Scene-side component of the ball game: it maps grid cells to local positions, shows the clearing
 * widget for failure, success, quit confirmation and auto-save, drives the post-win auto-save loop
 * with coroutines, and runs the colour-choice popup for props. Success, quit and auto-save reuse
 * the widget already under the game window's result root, creating it only when that root is
 * empty. Auto-save runs AutoSave, then BeforeAutoSaveWait, then alternates BeginAutoSave and
 * DoAutoSave until no moves or special balls remain. It then hands back to
 * BallGameManager.GameQuitWithStatus with the stored status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Framework.Event;
using EventDefine = Framework.Event.EventDefine;
using Random = UnityEngine.Random;

namespace BallGame
{
    public class BallGameSceneManager : MonoBehaviour
    {
        public delegate void OnShowPropsChooseFinished(object arg);

        public bool Debug = true;

        public BallGameSpawn Spawn;

        /// <summary>
        /// Anchor 0 is the local position of cell (1, 1), and its offset to anchor 1 is the spacing
        /// of one cell in x and y.
        /// </summary>
        public Transform[] IceAnchor = new Transform[2];

        public GameObject IceRoot;

        public GameObject GuideHand;

        public GameObject GuideBgMask;        

        /// <summary>
        /// Slot 0 shows the target ball's current colour, and slots 1 to 4 show the colours it can
        /// be changed to.
        /// </summary>
        private GameObject[] PropsChooseBall = new GameObject[5];

        public Transform UnUseBallRoot;

        public Transform RecycleEffectRoot;

        public Transform EffectRoot;

        /// <summary>
        /// Set by ShowPropsChoose and called with the chosen colour by OnPropsChooseFinished.
        /// </summary>
        public OnShowPropsChooseFinished onShowPropsChooseFinished;

        /// <summary>
        /// 游戏结束类型
        /// </summary>
        private BallGameStatus TempStatus;
        
        /// <summary>
        /// 根据x,y获得坐标位置
        /// </summary>
        public Vector3 GetBlockPos(int xPos,int yPos)
        {
            // x must be 1..MaxBlockRow and y 1..MaxBlockColumn; anything else logs an error and
            // returns (-10, -10, -10).
            if (xPos <= 0 || yPos <= 0||xPos >BallGameDefine.MaxBlockRow||yPos>BallGameDefine.MaxBlockColumn)
            {
                Game.LogError("Get Block Pos But Row or Column Error : ( " + xPos.ToString() + ", " + yPos.ToString() + " )");
                return new Vector3(-10,-10,-10);
            }
            // With anchors at (0, 0) and (1.2, 1.1), cell (3, 2) maps to (2.4, 1.1, 0).
            float height = IceAnchor[1].localPosition.y - IceAnchor[0].localPosition.y;
            float width = IceAnchor[1].localPosition.x - IceAnchor[0].localPosition.x;
            return IceAnchor[0].localPosition + new Vector3(width * (xPos - 1), height * (yPos - 1), 0);
        }

        public void ShowGameFailBox()
        {
            // Always loads a new widget, unlike the success, quit and auto-save boxes, which reuse
            // an existing one.
            GameObject go = Game.Resource.LoadWidget(UINames.ClearingWidget.ToString());
            UtilityTools.ChangeGameObjectLayer(go, BallGameDefine.GameObjectLayer.NGUI);
            go.transform.parent = BallGameManager.Instance.mBallWin.GetComponent<BallGameWindow>().m_ResultRoot.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            //不包含数据相关的UI绘制
            go.GetComponent<ClearingWidget>().DoShowFailure();
        }

        public void ShowGameSuccessBox(BallGameResult result)
        {
            GameObject go = null;
            if (BallGameManager.Instance.mBallWin.m_ResultRoot.transform.childCount <= 0)
            {
                go = Game.Resource.LoadWidget(UINames.ClearingWidget.ToString());
                UtilityTools.ChangeGameObjectLayer(go, BallGameDefine.GameObjectLayer.NGUI);
                go.transform.parent = BallGameManager.Instance.mBallWin.GetComponent<BallGameWindow>().m_ResultRoot.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
            }
            else
            {
                go = BallGameManager.Instance.mBallWin.m_ResultRoot.transform.GetChild(0).gameObject;
            }
            // The win animation plays here only for a plain win; during auto-save AutoSave has
            // already played it.
            if (!BallGameManager.Instance.isBeAutoSave &&  BallGameManager.Instance.Result.GameStatus == BallGameStatus.GameWin)
            {
                go.GetComponent<ClearingWidget>().DoShowWinAnim();
            }
            go.GetComponent<ClearingWidget>().DoShowWinTable(result);
        }

        public void ShowQuitConfirm()
        {
            GameObject go = null;
            if (BallGameManager.Instance.mBallWin.m_ResultRoot.transform.childCount <= 0)
            {
                go = Game.Resource.LoadWidget(UINames.ClearingWidget.ToString());
                UtilityTools.ChangeGameObjectLayer(go, BallGameDefine.GameObjectLayer.NGUI);
                go.transform.parent = BallGameManager.Instance.mBallWin.GetComponent<BallGameWindow>().m_ResultRoot.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
            }
            else
            {
                go = BallGameManager.Instance.mBallWin.m_ResultRoot.transform.GetChild(0).gameObject;
            }
            go.GetComponent<ClearingWidget>().DoShowQuitConfirm();
        }

        public void AutoSave(BallGameStatus status)
        {
            GameObject go = null;
            if (BallGameManager.Instance.mBallWin.m_ResultRoot.transform.childCount <= 0)
            {
                go = Game.Resource.LoadWidget(UINames.ClearingWidget.ToString());
                UtilityTools.ChangeGameObjectLayer(go, BallGameDefine.GameObjectLayer.NGUI);
                go.transform.parent = BallGameManager.Instance.mBallWin.GetComponent<BallGameWindow>().m_ResultRoot.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
            }
            else
            {
                go = BallGameManager.Instance.mBallWin.m_ResultRoot.transform.GetChild(0).gameObject;
            }
            go.GetComponent<ClearingWidget>().DoShowWinAnim();
            TempStatus = status;
            // Started by name so that StopAutoSave can stop it by the same name.
            StartCoroutine("BeforeAutoSaveWait");
        }

        /// <summary>
        /// 由于子消息出现意外 停止自动存档
        /// </summary>
        public void StopAutoSave()
        {
            StopCoroutine("BeforeAutoSaveWait");
            StopCoroutine("DoAutoSave");
        }

        public IEnumerator BeforeAutoSaveWait()
        {
            yield return new WaitForSeconds(0.1f);

            BeginAutoSave(TempStatus);
        }

        /// <summary>
        /// Continues while moves remain or special balls are left, the same test as the GameWin
        /// branch of GameQuitWithStatus.
        /// </summary>
        public void BeginAutoSave(BallGameStatus status)
        {
            
            if (BallGameManager.Instance.DataPool.Times < BallGameManager.Instance.DataPool.TotalTimes)
            {
                StartCoroutine("DoAutoSave");
                
            }else if (BallGameManager.Instance.DataPool.GetSpecialBallList().Count > 0)
            {
                StartCoroutine("DoAutoSave");
            }
            else
            {
                // The flag is cleared first so the manager's guard lets the call through, and with
                // nothing left it takes the result-wait branch.
                BallGameManager.Instance.isBeAutoSave = false;
                BallGameManager.Instance.GameQuitWithStatus(TempStatus);
            }
        }

        public IEnumerator DoAutoSave()
        {
            yield return new WaitForSeconds(0.1f);
            // While saves are still pending this round only waits; otherwise it runs one AutoSave
            // step and waits 0.3 s before checking again.
            if (BallGameManager.Instance.BallSaveManager.GetWaitSaveCount() <= 0)
            {
                if (Game.UIManager.GetActivedWinName() == UINames.GameWindow)
                    yield return 0;
                BallGameManager.Instance.DataPool.AutoSave();
                yield return new WaitForSeconds(0.3f);
            }
            BeginAutoSave(TempStatus);
        }

        #region 道具使用模式的回调
        /// <summary>
        /// 展示需要替换颜色的弹窗
        /// </summary>
        public void ShowPropsChoose(List<BallObjectBase> aimBalls, OnShowPropsChooseFinished onShowFinished)
        {
            onShowPropsChooseFinished = onShowFinished;
            // An empty target list still completes the callback, with Blue as the colour.
            if (aimBalls.Count <= 0)
            {
                Game.LogError("Show Props Choose Aim Ball is Null");
                onShowPropsChooseFinished(ObjectColor.Blue);
                return;
            }
            GuideBgMask.SetActive(true);
            //半蒙版变黑
            Color mGuideBgMaskColor = GuideBgMask.GetComponent<SpriteRenderer>().color;
            // The mask is darkened to alpha 0.8 while choosing; HidePropsChoose sets it back to
            // 0.48.
            mGuideBgMaskColor.a = 0.8f;
            GuideBgMask.GetComponent<SpriteRenderer>().color = mGuideBgMaskColor;
            Spawn.HideAllHighLight();
            BallObjectBase ball = aimBalls[0];
            if (ball != null)
            {
                BallIcon oldBall = (BallIcon)ball.Color;
                BallIcon lastType = BallIcon.None;
                //用新的Ball 集合替代坑位
                GameObject newGameObject = PropsChooseBall[0];
                // Slot 0 is placed over the target ball in its parent's local space, at z -10.
                Vector3 pos = newGameObject.transform.parent.InverseTransformPoint(ball.transform.position);
                newGameObject.transform.localPosition = new Vector3(pos.x, pos.y, -10f);
                newGameObject.SetActive(true);
                //替换贴图
                UtilityTools.SetBallGameSpriteRender(newGameObject, oldBall.ToString());
                newGameObject.name = ((int)oldBall).ToString();

                //展示几个替换的ball 
                for (int i = 1; i < PropsChooseBall.Length; i++)
                {
                    PropsChooseBall[i].SetActive(true);
                    //替换贴图
                    for (int j = (int)lastType + 1; j <= 5; j++)
                    {
                        BallIcon type = (BallIcon)j;
                        if (type != oldBall)
                        {
                            UtilityTools.SetBallGameSpriteRender(PropsChooseBall[i], type.ToString());
                            lastType = type;
                            PropsChooseBall[i].name = ((int)type).ToString();
                            break;
                        }
                    }

                    // Choices go 1.2 below the ball, or 1.2 above when below would fall under -3;
                    // a ball at y -2.5 gives -3.7, so they go to -1.3.
                    float y = pos.y - 1.2f;
                    //如果为最下面的一个则左右作差进行显示
                    if (y < -3)
                    {
                        y = pos.y + 1.2f;
                    }
                    Vector3 tempPos = PropsChooseBall[i].transform.localPosition;
                    PropsChooseBall[i].transform.localPosition = new Vector3(tempPos.x, y, tempPos.z);
                }
            }
        }

        /// <summary>
        /// 隐藏道具使用弹窗
        /// </summary>
        public void HidePropsChoose()
        {
            Color mGuideBgMaskColor = GuideBgMask.GetComponent<SpriteRenderer>().color;
            mGuideBgMaskColor.a = 0.48f;
            GuideBgMask.GetComponent<SpriteRenderer>().color = mGuideBgMaskColor;
        }

        /// <summary>
        /// 返回是否选取选择颜色的球
        /// </summary>
        public bool IfChoosedObj(GameObject hitOn)
        {
            // Slot 0, the ball's current colour, does not count as a choice.
            for (int i = 1; i < PropsChooseBall.Length; i++)
            {
                if (hitOn == PropsChooseBall[i])
                {
                    return true;
                }
            }
            return false;
        }

        public void OnPropsChooseFinished(object arg)
        {
            onShowPropsChooseFinished(arg);
        }
        #endregion

        /// <summary>
        /// Stops the auto-save loop before clearing the spawn, ice and effect children.
        /// </summary>
        public void Destroy()
        {
            StopAutoSave();
            StopAllCoroutines();
            Spawn.Destroy();
            Transform iceTF = IceRoot.transform;
            while (iceTF.childCount > 0)
            {
                // DestroyImmediate removes child 0 at once, so the loop ends when the root is
                // empty.
                DestroyImmediate(iceTF.GetChild(0).gameObject);
            }
            Transform tf = EffectRoot;
            while (tf.childCount > 0)
            {
                DestroyImmediate(tf.GetChild(0).gameObject);
            }
        }
    }
}
