/*
 * Turns every spawned GeneralBall into a bomb ball that keeps its color. PlayAnim only fires the
 * props-used event. BeginUse plays a click sound, attaches a use-prop effect under each target's
 * effect root and converts the ball in place without destroying it. It then records an analytics
 * event keyed by the bomb channel and level id, and reports the animation finished to the props
 * manager.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BallGame
{
    public class PropsBomb : PropsBase
    {
        public PropsBomb()
        {
        }

        /// <summary>
        /// 得到当前场景内可爆球列表
        /// </summary>
        public override List<BallGame.BallObjectBase> GetAimBallList()
        {
            return BallGameManager.Instance.DataPool.GetBallInSpawnByType<BallObjectBase>(typeof(GeneralBall));
        }

        public override void BeginUse()
        {
            Game.Audio.PlaySound(BallGameDefine.SoundName.UI_Click);
            //全部转化成炸弹球
            foreach (BallObjectBase i in aimBalls)
            {
                // Targets destroyed since the list was taken compare equal to null under Unity's
                // operator and are skipped.
                if (i == null)
                {
                    continue;
                }
                //attach effect
                GameObject go = BallGameManager.Instance.mFactory.GetEffect(EffectType.UsePropEffect);
                go.transform.parent = i.m_Struct.m_EffectRoot;
                go.transform.localPosition = Vector3.zero;
                BallGameManager.Instance.DataPool.ConvertBallTypeWithoutDestroy(i.gameObject, BallType.Bomb, i.Color);
            }
            AnalyticsManager.Instance.RecordEventWithTypeArg(((int)AnalyticsConfig.Channel.BombProps).ToString(), BallGameManager.Instance.DataPool.LevelID.ToString());
            BallGameManager.Instance.mPropsManager.AnimPlayFinished();
        }

        public override void PlayAnim()
        {
            Game.Event.Fire(Framework.Event.EventDefine.BallGameOnPropsUsed);
        }

        public override int GetMyTabID()
        {
            return 1;
        }

        public override BallGame.BallGamePropsType GetPropsType()
        {
            return BallGamePropsType.Props_Bomb;
        }
    }
}
