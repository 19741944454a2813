/*
 * Base for barriers: each Break call counts a hit, and once the count reaches BrokenTimes the
 * barrier waits for the end of the frame, plays the stone sound, places a break effect at its
 * position offset -10 on z, and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BallGame
{
    public abstract class BarrierBase : MonoBehaviour
    {
        //抽象方法基类
        public abstract int BrokenTimes();
        public abstract bool CanCross();
        public abstract BarrierType GetBarrierType();
        public abstract bool CanBreak();

        public int CurBrokenTimes = 0;

        public void Break()
        {
            CurBrokenTimes++;

            // Barriers returning int.MaxValue never reach this threshold in play.
            if (CurBrokenTimes >= BrokenTimes())
            {
                StartCoroutine(BrokenDown());
            }
        }

        IEnumerator BrokenDown()
        {
            yield return new WaitForEndOfFrame();

            Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Stone_Bomb);

            GameObject effect = BallGameManager.Instance.mFactory.GetEffect(EffectType.StoneBrokeEffect, null);
            effect.transform.localPosition = transform.position + new Vector3(0, 0, -10);

            DestroyImmediate(gameObject);
        }
    }
}
