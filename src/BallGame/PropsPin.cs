/*
 * Lets the pin prop act on every spawned BallBase, calling IsSaved with the pin cause on each
 * non-null target. PlayAnim creates the pin animation under the scene manager, positions it at the
 * first target's x and y with z set to -10, and plays "Stand"; this needs at least one target.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BallGame
{
    public class PropsPin : PropsBase
    {
        public PropsPin()
        {
        }

        public override List<BallGame.BallObjectBase> GetAimBallList()
        {
            return BallGameManager.Instance.DataPool.GetBallInSpawnByType<BallObjectBase>(typeof(BallBase));
        }

        public override void BeginUse()
        {
            // One broken-ball sound covers the whole batch, and it is skipped for an empty list.
            if (aimBalls.Count > 0)
            {
                Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Broken);
            }
            foreach (BallObjectBase i in aimBalls )
            {
                if (i == null)
                {
                    continue;
                }
                i.IsSaved(SaveCauseFactor.PropsPin);
            }
        }

        public override void PlayAnim()
        {
            GameObject go = BallGameManager.Instance.mFactory.CreatePropsAnim(BallGamePropsAnims.Game_zhen);
            go.transform.parent = BallGameManager.Instance.mBallGameSceneManager.transform;
            Vector3 temp = aimBalls[0].transform.position;
            go.transform.position = new Vector3(temp.x, temp.y, -10);
            go.transform.GetComponentInChildren<Animator>().Play("Stand");
        }

        public override int GetMyTabID()
        {
            return 70000001;
        }

        public override BallGame.BallGamePropsType GetPropsType()
        {
            return BallGamePropsType.Props_Pin;
        }
    }
}
