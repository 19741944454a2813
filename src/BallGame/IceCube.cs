/*
 * Ice block that can take up to three saves: each accepted save shows the break effect and sound,
 * then either removes the cube or lowers its ice type and starts a cooldown. While the cooldown
 * runs, SaveSelf and SaveImpact return at once, so further saves are ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BallGame
{
    public class IceCube : BlockBase 
    {
        public IceType m_IceType { get; private set; }
        bool CanBroke = true;

        public void Init(IceType type)
        {
            m_IceType = type;

            UtilityTools.SetBallGameSpriteRender(gameObject, ((IceIcon)m_IceType).ToString());
            UtilityTools.SetBallGameSpriteRender(m_Struct.m_Mask, ((IceIcon)m_IceType).ToString() + "_mask");

            if (mAnimator == null)
            {
                // Integer Random.Range excludes its upper bound, so the figure type is 1 to 5; the
                // null check keeps the same figure when Init runs again after a hit.
                ShowHumanAnim((BallGameDefine.HumanAnimType)UnityEngine.Random.Range(1, 6));
            }
        }

        public override BlockType GetBlockType()
        {
            return BlockType.Ice;
        }

        protected override void SaveSelf()
        {
            if (!CanBroke)
            {
                return;
            }

            //显示icecube破碎的特效
            GameObject temp = BallGameManager.Instance.mFactory.GetEffect(EffectType.IceBrokenEffect, null);
            temp.transform.localPosition = gameObject.transform.position;
            Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Ice_Broken);

            //无限消耗属性的道具，已经单次消除属性的IceCube直接消失
            if (m_SaveFactor == SaveCauseFactor.PropsHammer ||
                m_IceType == IceType.OneTimeBroke ||
                m_SaveFactor == SaveCauseFactor.PropsNewHammer)
            {
                BallGameManager.Instance.DataPool.OnIceCubeSaved();
                DestroySelf();
            }
            else if (m_IceType == IceType.TwoTimeBroke)
            {
                Init(IceType.OneTimeBroke);
                BrokeCD();
            }
            else if (m_IceType == IceType.ThreeTimeBroke)
            {
                Init(IceType.TwoTimeBroke);
                BrokeCD();
            }
        }

        public void BrokeCD()
        {
            CanBroke = false;
            StartCoroutine(StartCD());
        }

        IEnumerator StartCD()
        {
            yield return new WaitForSeconds(BallGameDefine.IceBrokeCDTime);
            CanBroke = true;
        }

        protected override void SaveImpact()
        {
            if (!CanBroke)
            {
                return;
            }
        }

        public override void HighLight()
        {
        }

        public override void IsSelected()
        {
        }
    }
}
