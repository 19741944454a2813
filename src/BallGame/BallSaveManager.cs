/*
 * Controls when balls are saved during play. Most balls go through PushBallToSave, which saves
 * some kinds at once and queues the rest. A coroutine then saves one queued ball every 0.03
 * seconds, with an optional twinkle first. SaveSelectedBall saves a player's selection one ball at
 * a time, with an effect chosen by selection size. AlreadySaveBallID records every queued or
 * selected ball ID so no ball is queued twice, and only Destroy clears it. Broken-ball sounds are
 * rate-limited by a counter drained one sound per 0.05 seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework.Event;
using UnityEngine;

namespace BallGame
{
    public class BallSaveManager : MonoBehaviour
    {

        /// <summary>
        /// Number of broken sounds still to play; the sound chain keeps running while it is
        /// positive.
        /// </summary>
        int needPlay = 0;
        List<BallSaveStruct> WaitToSaveBall = new List<BallSaveStruct>();
        List<int> AlreadySaveBallID = new List<int>();

        #region Normal Save
        /// <summary>
        /// 不进队列消灭球
        /// </summary>
        public void PushBallToSaveImmediately(BallObjectBase ball,SaveCauseFactor saveFactor)
        {
            if (ball != null)
            {
                ball.IsSaved(saveFactor);
            }
        }

        /// <summary>
        /// 进队列消灭球
        /// </summary>
        public void PushBallToSave(BallObjectBase ball, SaveCauseFactor saveFactor, bool isTwinkle = true)
        {
            if (ball == null)
                return;

            // Blocks and ice balls skip the queue, and so do other balls saved by a bomb or cross
            // cause; among bomb and cross causes, only bomb and cross balls themselves get queued.
            if (ball is BlockBase || ball is IceBall)
            {
                PushBallToSaveImmediately(ball, saveFactor);
                return;
            }

            if (!((ball is BombBall) || (ball is CrossBall)))
            {
                if (saveFactor == SaveCauseFactor.BombBall ||
                    saveFactor == SaveCauseFactor.BigCrossBall ||
                    saveFactor == SaveCauseFactor.LittleCrossBall)
                {
                    PushBallToSaveImmediately(ball, saveFactor);
                    return;
                }
            }

            // Each ball ID is queued only once, and the ID stays recorded after the ball is saved.
            if (AlreadySaveBallID.Contains(ball.Uni_ID))
                return;
                
            // The chain starts only when the queue is empty, before the add; the coroutine's first
            // wait means the new entry is already in the list when it looks.
            if (WaitToSaveBall.Count <= 0)
                StartCoroutine(SaveNextBall());

            BallSaveStruct temp = new BallSaveStruct();
            temp.SaveFactor = saveFactor;
            temp.isTwinkle = isTwinkle;
            temp.Ball = ball;
            AlreadySaveBallID.Add(ball.Uni_ID);
            WaitToSaveBall.Add(temp);
        }

        /// <summary>
        /// Takes and saves the front entry, then restarts itself while entries remain, which gives
        /// one save per 0.03 seconds. A ball destroyed meanwhile is skipped. Only general, time,
        /// bomb and cross balls can twinkle, and an auto-save cause also queues a broken sound.
        /// </summary>
        private System.Collections.IEnumerator SaveNextBall()
        {
            yield return new WaitForSeconds(0.03f);
            if (WaitToSaveBall.Count > 0)
            {
                BallSaveStruct saveStruct = WaitToSaveBall[0];
                WaitToSaveBall.RemoveAt(0);
                if (saveStruct.Ball != null)
                {
                    if (saveStruct.Ball is GeneralBall ||
                        saveStruct.Ball is TimeBall ||
                        saveStruct.Ball is BombBall ||
                        saveStruct.Ball is CrossBall)
                    {
                        if (saveStruct.isTwinkle)
                        {
                            if (saveStruct.SaveFactor == SaveCauseFactor.AutoSave)
                                PlayBallBrokenSound();
                            (saveStruct.Ball as BallBase).TwinkleAndSave(saveStruct.SaveFactor);
                        }
                        else
                            saveStruct.Ball.IsSaved(saveStruct.SaveFactor);
                    }
                    else
                        saveStruct.Ball.IsSaved(saveStruct.SaveFactor);
                }

                if (WaitToSaveBall.Count > 0)
                    StartCoroutine(SaveNextBall());
            }
        }

        public int GetWaitSaveCount()
        {
            return WaitToSaveBall.Count;
        }

        public bool CheckIfInAlreadySave(int BallUniID)
        {
            if (AlreadySaveBallID.Contains(BallUniID))
                return true;
            return false;
        }

        public class BallSaveStruct
        {
            public BallObjectBase Ball;
            public SaveCauseFactor SaveFactor;
            public bool isTwinkle = false;
        }
        #endregion

        #region Save Selected
        /// <summary>
        /// Save Selected Balls
        /// </summary>
        public void SaveSelectedBall(List<BallObjectBase> selected)
        {
            // Selections of 1 or 2 balls keep the three-ball effect as the default.
            EffectType effectType = EffectType.ThreeSaveEffect;
            //Check if it is a valid select
            if (selected.Count <= 0)
                return;

            if (selected.Count == 3)
            {
                effectType = EffectType.ThreeSaveEffect;
            }
            else if (selected.Count == 4)
            {
                effectType = EffectType.FourSaveEffect;
            }
            else if (selected.Count >= 5)
            {
                effectType = EffectType.FiveSaveEffect;
            }

            //Save All Selected Balls
            for (int i = selected.Count - 1; i >= 0; i--)
            {
                // The loop walks backwards so blocks can be removed without skipping entries.
                // Blocks are saved at once; general balls get the effect and have their ID
                // recorded. The caller's list is changed here and then consumed by
                // BeginSaveSelected.
                if (selected[i] is BlockBase)
                {
                    PushBallToSaveImmediately(selected[i],SaveCauseFactor.Selected);
                    selected.RemoveAt(i);
                }
                else if (selected[i] is GeneralBall)
                {
                    (selected[i] as GeneralBall).m_SaveEffect = effectType;
                    if (!AlreadySaveBallID.Contains(selected[i].Uni_ID))
                    {
                        AlreadySaveBallID.Add(selected[i].Uni_ID);
                    }
                }
            }

            StartCoroutine(BeginSaveSelected(selected));
        }

        /// <summary>
        /// Saves the first remaining ball with a broken sound, waits BallSaveEachTime, then
        /// restarts for the rest. It works on the list it was given, so Destroy does not stop it.
        /// </summary>
        System.Collections.IEnumerator BeginSaveSelected(List<BallObjectBase> selected)
        {
            if (selected != null && selected.Count > 0)
            {
                BallObjectBase ball = selected[0];
                selected.RemoveAt(0);
                if (ball != null)
                {
                    Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Broken);
                    ball.IsSaved(SaveCauseFactor.Selected);
                }
                yield return new WaitForSeconds(BallGameDefine.BallSaveEachTime);
                if (selected.Count > 0)
                {
                    StartCoroutine(BeginSaveSelected(selected));
                }
            }
        }
        #endregion

        #region Ball Broken Sound
        /// <summary>
        /// Each call adds one pending sound and starts the drain only if none was pending, so a
        /// burst of calls plays at most one sound per 0.05 seconds, at volume 0.2.
        /// </summary>
        public void PlayBallBrokenSound()
        {
            if (needPlay <= 0)
                StartCoroutine(PlayNextSound());
            needPlay++;
        }

        System.Collections.IEnumerator PlayNextSound()
        {
            yield return new WaitForSeconds(0.05f);
            if (needPlay > 0)
            {
                Game.Audio.PlaySoundWithVolume(BallGameDefine.SoundName.Sound_Ball_Broken,0.2f);
                needPlay--;
            }
            if (needPlay > 0)
                StartCoroutine(PlayNextSound());
            else if (needPlay < 0)
                needPlay = 0;
        }
        #endregion

        /// <summary>
        /// With the queue cleared, a running save chain stops after its current wait, and cleared
        /// IDs can be queued again.
        /// </summary>
        public void Destroy()
        {
            AlreadySaveBallID.Clear();
            WaitToSaveBall.Clear();
        }
    }
}
