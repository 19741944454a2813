/*
 * Public hooks for the success animation: spawning star effects under three anchors, playing
 * sounds, firing the props-used event, and fading and removing the props animation object once it
 * ends.
 */
using Framework.Event;
using UnityEngine;

namespace BallGame
{
    public class BallGameSuccessAnimation : MonoBehaviour
    {
        public GameObject animObj;
        /// <summary>
        ///   具体参见配置
        /// </summary>
        public Transform[] m_Star = new Transform[3];


        public void OnStarAnimation(int starIndex)
        {
            // starIndex is one-based, so values 1 to 3 attach to m_Star[0] through m_Star[2]; the
            // effect is reset to the anchor's origin at unit scale.
            var go = BallGameManager.Instance.mFactory.GetEffect(EffectType.StarEffect);
            go.transform.parent = m_Star[starIndex - 1];
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }

        public void OnStarPlaySound()
        {
            Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Star);
        }

        public void OnPropsUse()
        {
            Game.Event.Fire(EventDefine.BallGameOnPropsUsed);
        }
        public void OnPropsAnimFinished()
        {
            BallGameManager.Instance.mPropsManager.AnimPlayFinished();

            TweenAlpha tweenAlpha = animObj.AddComponent<TweenAlpha>();
            tweenAlpha.from = 1f;
            tweenAlpha.to = 0f;
            tweenAlpha.duration = 0.9f;
            tweenAlpha.PlayForward();

            // The one-second delay outlasts the 0.9-second fade, so the object is removed only
            // after it is fully transparent.
            Destroy(animObj.gameObject,1f);
        }

        public void PlaySound(BallGameDefine.SoundName sounds)
        {
            Game.Audio.PlaySound(sounds);
        }
    }
}
