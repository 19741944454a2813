/*
 * A frozen ball holding a figure, never linked. It takes one, two or three hits (IceBallType); a
 * hit is a ball cleared next to it or a blast, and hits closer together than the ice cool-down
 * count once. Each hit shows a thinner shell; the last hit, a pin or the new hammer frees it,
 * which counts towards the ice ball goal.
 */
using System.Collections;
using UnityEngine;

namespace BallGame
{
	public class IceBall : BallBase
	{
		IceBallType m_IceBallType = IceBallType.ThreeTime;
		bool CanBroke = true;

		public void Init(IceBallType type)
		{
			m_IceBallType = type;
			m_BallType = BallType.IceBall;
			UtilityTools.SetBallGameSpriteRender(gameObject, ((IceBallIcon)m_IceBallType).ToString());
			UtilityTools.SetBallGameSpriteRender(m_Struct.m_Mask, ((IceBallIcon)m_IceBallType).ToString() + "_mask");
			m_Struct.m_Label.SetActive(false);
			if (mAnimator == null)
			{
				ShowHumanAnim((BallGameDefine.HumanAnimType)UnityEngine.Random.Range(1, 6));
			}
		}

		public IceBallType GetIceBallType()
		{
			return m_IceBallType;
		}

		protected override void SaveSelf()
		{
			if (!CanBroke)
			{
				return;
			}
			if (m_SaveFactor == SaveCauseFactor.PropsPin ||
				m_SaveFactor == SaveCauseFactor.PropsNewHammer ||
				m_IceBallType <= IceBallType.OneTime)
			{
				m_IceBallType = IceBallType.None;
				BallGameManager.Instance.DataPool.OnIceBallSaved();
			}
		}

		protected override void SaveImpact()
		{
			if (!CanBroke)
			{
				return;
			}
			Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Ice_Broken);

			if (m_IceBallType == IceBallType.None)
			{
				GameObject effect = BallGameManager.Instance.mFactory.GetEffect(EffectType.IceBallSavedEffect, null);
				effect.transform.localPosition = gameObject.transform.position;
				effect.transform.position -= Vector3.forward;
				DestroySelf();
				return;
			}

			GameObject broken = BallGameManager.Instance.mFactory.GetEffect(EffectType.IceBrokenEffect, null);
			broken.transform.localPosition = gameObject.transform.position;
			Init(m_IceBallType - 1);
			CanBroke = false;
			StartCoroutine(StartCD());
		}

		IEnumerator StartCD()
		{
			yield return new WaitForSeconds(BallGameDefine.IceBrokeCDTime);
			CanBroke = true;
		}

		public override void IsSelected()
		{
		}
	}
}
