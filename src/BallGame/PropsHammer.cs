/*
 * Targets all blocks in the scene but acts only on ice cubes, calling IsSaved on each with the
 * hammer cause. PlayAnim places the hammer animation under the scene manager at the first target's
 * x and y, with z set to -10, and plays its "Stand" state, so the target list must not be empty.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BallGame
{
    public class PropsHammer : PropsBase
    {
        public PropsHammer()
        {
        }

        public override List<BallGame.BallObjectBase> GetAimBallList()
        {
            return BallGameManager.Instance.DataPool.GetBlockInSceneByType<BlockBase>();
        }

        public override void BeginUse()
        {
            // The ice-broken sound plays once per use, and only when targets exist, not once per
            // block.
            if (aimBalls.Count > 0)
            {
                Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Ice_Broken);
            }
            foreach (BallObjectBase i in aimBalls)
            {
                if (i == null || !(i is IceCube))
                {
                    continue;
                }
                (i as IceCube).IsSaved(SaveCauseFactor.PropsHammer);
            }
        }

        public override void PlayAnim()
        {
            GameObject go = BallGameManager.Instance.mFactory.CreatePropsAnim(BallGamePropsAnims.Game_chuizi);
            go.transform.parent = BallGameManager.Instance.mBallGameSceneManager.transform;
            Vector3 temp = aimBalls[0].transform.position;
            go.transform.position = new Vector3(temp.x, temp.y, -10);
            go.transform.GetComponentInChildren<Animator>().Play("Stand");
        }

        public override int GetMyTabID()
        {
            return 70000003;
        }

        public override BallGame.BallGamePropsType GetPropsType()
        {
            return BallGamePropsType.Props_Hammer;
        }
    }
}
