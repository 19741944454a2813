/*
 * Ball behaviour on top of BallObjectBase: it sets the ball's sprites from its color, shows or
 * removes a selection glow, and runs a short twinkle effect before the shared save path.
 * TwinkleAndSave starts a coroutine that waits 0.3 seconds and then calls IsSaved, so the ball is
 * saved a moment after the call returns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BallGame
{
    [ExecuteInEditMode]
    public abstract class BallBase : BallObjectBase
    {
        public BallType m_BallType { get; set; }

        public BallType GetBallType()
        {
            return m_BallType;
        }

        /// <summary>
        /// Hides the base Init rather than overriding it, so this sprite setup runs only when
        /// called through a BallBase reference. The color cast to BallIcon names the body sprite,
        /// and the same name plus "_mask" names the mask sprite.
        /// </summary>
        public void Init(ObjectColor color)
        {
            base.Init(color);
            transform.localScale = Vector3.one;
            if (gameObject != null)
            {
                UtilityTools.SetBallGameSpriteRender(gameObject, ((BallIcon)Color).ToString());
            }
            if (m_Struct != null)
            {
                UtilityTools.SetBallGameSpriteRender(m_Struct.m_Mask, ((BallIcon)Color).ToString() + "_mask");
            }
        }

        public override void HighLight()
        {
            //选中球体光效
            if (Selected)
            {
                // The glow is built on first selection at local z -1 under the effect root.
                // Deselection destroys it and clears the field, so the next selection builds a new
                // one.
                if (HightEffect == null)
                {
                    HightEffect = BallGameManager.Instance.mFactory.CreateHighLight();
                    HightEffect.transform.parent = m_Struct.m_EffectRoot;
                    HightEffect.transform.localPosition = new Vector3(0, 0, -1);
                }
                else
                {
                    HightEffect.SetActive(true);
                }
            }
            else if (HightEffect != null)
            {
                HightEffect.SetActive(false);
                GameObject.Destroy(HightEffect);
                HightEffect = null;
            }
        }

        public override ObjectType GetObjectType()
        {
            return ObjectType.Ball;
        }

        public void TwinkleAndSave(SaveCauseFactor factor)
        {
            // The status is set before the type check, so other ball types are marked
            // TwinkleAndSave but get no effect and are not saved here.
            m_Status = BallObjectStatus.TwinkleAndSave;

            if (GetBallType() != BallType.General &&
                GetBallType() != BallType.Bomb &&
                GetBallType() != BallType.Cross &&
                GetBallType() != BallType.TimeBall)
            {
                return;
            }

            //显示球体闪烁效果
            GameObject twinkleEffct = BallGameManager.Instance.mFactory.CreateEffect(EffectType.TwinkleEffect);
            twinkleEffct.transform.parent = m_Struct.m_EffectRoot;
            twinkleEffct.transform.localPosition = Vector3.zero;
            twinkleEffct.transform.localScale = Vector3.one;

            StartCoroutine(TwinkleFinished(factor));
        }

        IEnumerator TwinkleFinished(SaveCauseFactor factor)
        {
            yield return new WaitForSeconds(0.3f);

            if (this is GeneralBall && factor != SaveCauseFactor.AutoSave)
            {
                Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Broken);
            }

            IsSaved(factor);
        }
    }
}
