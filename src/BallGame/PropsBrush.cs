/*
 * Recolors every spawned ball, except ice and color balls, to a color chosen by the player.
 * BeforeUse opens the scene manager's color chooser with BeforeUseFinished as its callback, so the
 * chosen value arrives as the argument stored in myArg. BeginUse then hides the chooser and
 * converts each eligible ball to the same type in the new color. PlayAnim shows the brush
 * animation at the first target.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BallGame
{
    public class PropsBrush : PropsBase
    {
        public PropsBrush()
        {

        }

        /// <summary>
        /// 得到当前场景内可爆球列表
        /// </summary>
        public override List<BallObjectBase> GetAimBallList()
        {
            List<System.Type> temp = new List<System.Type>();
            temp.Add(typeof(IceBall));
            temp.Add(typeof(ColorBall));
            return BallGameManager.Instance.DataPool.GetBallInSpawnExceptTypeList(temp);
        }

        public override void BeforeUse()
        {
            BallGameManager.Instance.mBallGameSceneManager.ShowPropsChoose(aimBalls, BeforeUseFinished);
        }

        /// <summary>
        /// args为颜色类型（0无色,1红，...）
        /// </summary>
        public override void BeginUse()
        {
            //转色
            if (myArg == null)
            {
                return;
            }
            // myArg must be a boxed int for this unboxing cast; for example, a stored 1 becomes
            // (ObjectColor)1. If there is no choice, or the choice is None, the chooser stays open
            // and nothing changes.
            ObjectColor color = (ObjectColor)(int)myArg;

            if (color == ObjectColor.None)
            {
                return;
            }

            BallGameManager.Instance.mBallGameSceneManager.HidePropsChoose();

            foreach (BallObjectBase i in aimBalls)
            {
                // Only BallBase instances can report a ball type for conversion, and ice balls are
                // excluded again here.
                if (i == null || !(i is BallBase) || i is IceBall)
                {
                    continue;
                }
                BallGameManager.Instance.mFactory.ConvertBall(i.gameObject, (i as BallBase).GetBallType(), color);
            }
        }

        public override void PlayAnim()
        {
            GameObject go = BallGameManager.Instance.mFactory.CreatePropsAnim(BallGamePropsAnims.Game_shuazi);
            go.transform.parent = BallGameManager.Instance.mBallGameSceneManager.transform;
            Vector3 temp = aimBalls[0].transform.position;
            go.transform.position = new Vector3(temp.x, temp.y, -10);
            go.transform.GetComponentInChildren<Animator>().Play("Stand");
        }

        public override int GetMyTabID()
        {
            return 70000002;
        }

        public override BallGame.BallGamePropsType GetPropsType()
        {
            return BallGamePropsType.Props_Brush;
        }
    }
}
