/*
 * Displays a level's target counts and plays a two-stage animation: slide in, hold, slide out.
 * Init sets one or two "x" count labels and picks the first target's icon from the game type. Play
 * builds a TweenPosition from x 900 to 0. Its finish callback removes that tween and starts a
 * coroutine that waits 1.5 seconds and then tweens from 0 to -1000. Each stage first strips old
 * TweenPosition components so only one tween drives the position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BallGame
{
    public class BallGameSplash : MonoBehaviour
    {
        //字
        public UILabel firstAim;

        public UISprite firstAimSprite;

        public UILabel secondAim;

        public UISprite secondAimSprite;

        /// <summary>
        /// 初始化过关标示
        /// </summary>
        public void Init(List<int> aimScore, BallGameType gameType)
        {
            // aimScore must hold at least one entry, since index 0 is read below. With a single
            // entry the second label and icon are hidden; for example, [12] shows only "x12".
            if (aimScore.Count < 2)
            {
                secondAim.gameObject.SetActive(false);
                secondAimSprite.gameObject.SetActive(false);
            }
            else
            {
                secondAim.gameObject.SetActive(true);
                secondAimSprite.gameObject.SetActive(true);
                secondAim.text = "x" + aimScore[1];
            }

            firstAim.text = "x" + aimScore[0];

            // Game types not listed here leave the icon's previous sprite name in place.
            switch (gameType)
            {
                case BallGameType.KillAllIceCube://血
                    firstAimSprite.spriteName = AimSpriteName.icon_xue.ToString();
                    break;

                case BallGameType.KillAllJelly://杀人
                    firstAimSprite.spriteName = AimSpriteName.icon_ren.ToString();
                    break;

                case BallGameType.KillNBalls://球
                    firstAimSprite.spriteName = AimSpriteName.icon_qiu.ToString();
                    break;

                case BallGameType.KillNIceBall://五角星
                    firstAimSprite.spriteName = AimSpriteName.icon_wu.ToString();
                    break;
            }
        }

        public void Play()
        {
            //dynamic remove tween
            while (this.GetComponent<TweenPosition>() != null)
            {
                GameObject.DestroyImmediate(this.GetComponent<TweenPosition>());
            }

            TweenPosition tp = this.gameObject.AddComponent<TweenPosition>();
            tp.from = new Vector3(900, 0, 0);
            tp.to = new Vector3(0, 0, 0);
            tp.PlayForward();
            EventDelegate eventList = new EventDelegate(FirstPlayFinished);
            tp.AddOnFinished(eventList);
        }

        private void FirstPlayFinished()
        {
            //dynamic remove tween
            while (this.GetComponent<TweenPosition>() != null)
            {
                GameObject.DestroyImmediate(this.GetComponent<TweenPosition>());
            }

            StartCoroutine(StartSecondPlay());
        }

        IEnumerator StartSecondPlay()
        {
            yield return new WaitForSeconds(1.5f);
            TweenPosition tp = this.gameObject.AddComponent<TweenPosition>();
            tp.from = new Vector3(0, 0, 0);
            tp.to = new Vector3(-1000, 0, 0);
            tp.PlayForward();
            EventDelegate eventList = new EventDelegate(SecondPlayFinished);
            tp.AddOnFinished(eventList);
        }

        private void SecondPlayFinished()
        {
            //dynamic remove tween
            while (this.GetComponent<TweenPosition>() != null)
            {
                GameObject.DestroyImmediate(this.GetComponent<TweenPosition>());
            }
        }
    }
}
