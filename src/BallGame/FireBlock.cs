/*
 * Block that turns nearby general balls into fire balls each time the game's times counter
 * updates. Init subscribes to BallGameTimesUpdated and OnDestroy unsubscribes, so a FireBlock that
 * is never initialised does not react. Its highlight, selection and save hooks are empty, so
 * selecting or saving it has no effect.
 */
using System;
using System.Collections.Generic;
using Framework.Event;
using UnityEngine;

namespace BallGame
{
    public class FireBlock : BlockBase
    {
        public void Init()
        {
            Game.Event.RegisterEventHandler(EventDefine.BallGameTimesUpdated, OnTimeUpdate);
        }

        void OnTimeUpdate(EventDefine eventDefine, object[] args)
        {
            // Nothing is converted while auto save runs.
            if (BallGameManager.Instance.isBeAutoSave)
            {
                return;
            }

            //获得fireblock附近的球
            Collider[] box = Physics.OverlapSphere(transform.position, BallGameDefine.MaxFiredBallDisByFireBlock);

            List<GeneralBall> nearBalls = new List<GeneralBall>();

            for (int i = 0; i < box.Length; i++)
            {
                // Checks the collider's object first and then its parent, and skips balls whose
                // Uni_ID the save manager already reports as saved.
                GeneralBall tempBall = box[i].GetComponent<GeneralBall>();
                if (tempBall == null)
                {
                    tempBall = box[i].transform.parent.GetComponent<GeneralBall>();
                }

                if (tempBall == null)
                {
                    continue;
                }

                if (BallGameManager.Instance.BallSaveManager.CheckIfInAlreadySave(tempBall.Uni_ID) == true)
                {
                    continue;
                }

                nearBalls.Add(tempBall);
            }

            if (nearBalls.Count <= 0)
            {
                Game.Log("No Ball Can Fired");
                return;
            }

            for (int i = 0; i < nearBalls.Count; i++)
            {
                if (nearBalls[i] == null || nearBalls[i].gameObject == null)
                {
                    continue;
                }

                // Each remaining ball is converted in place to a yellow FireBall, passed the
                // DataPool's current Times value.
                BallGameManager.Instance.DataPool.ConvertBallTypeWithoutDestroy(nearBalls[i].gameObject, BallType.FireBall, ObjectColor.Yellow, BallGameManager.Instance.DataPool.Times);
            }
        }

        /// <summary>
        /// Draws the conversion radius in the editor when the block is selected.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            Gizmos.color = UnityEngine.Color.white;
            Gizmos.DrawSphere(transform.position, BallGameDefine.MaxFiredBallDisByFireBlock);
        }

        public override BlockType GetBlockType()
        {
            return BlockType.FireBlock;
        }

        public override void HighLight()
        {
        }

        public override void IsSelected()
        {
        }

        protected override void SaveSelf()
        {
        }

        protected override void SaveImpact()
        {
        }

        public void OnDestroy()
        {
            Game.Event.UnregisterEventHandler(EventDefine.BallGameTimesUpdated, OnTimeUpdate);
        }
    }
}
