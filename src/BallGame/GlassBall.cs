/*
 * The glass bottle: a heavier ball of its own prefab that cannot be linked. It is saved when it
 * falls onto the bottom trigger (or is hit by a prop), which counts towards the glass goal; blasts
 * and the colour balls pass it by.
 */
using UnityEngine;

namespace BallGame
{
	public class GlassBall : BallBase
	{
		public void Init()
		{
			m_BallType = BallType.Glass;
			UtilityTools.SetBallGameSpriteRender(gameObject, GlassBallIcon.bottle.ToString());
			UtilityTools.SetBallGameSpriteRender(m_Struct.m_Mask, GlassBallIcon.bottle.ToString() + "_mask");
			m_Struct.m_Label.SetActive(false);
			if (mAnimator == null)
			{
				ShowHumanAnim((BallGameDefine.HumanAnimType)UnityEngine.Random.Range(1, 6));
			}
		}

		protected override void SaveSelf()
		{
			BallGameManager.Instance.DataPool.OnGlassBallSaved();
			Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Break_Bottle);
		}

		protected override void SaveImpact()
		{
			GameObject effect = BallGameManager.Instance.mFactory.GetEffect(m_SaveEffect, null);
			effect.transform.localPosition = gameObject.transform.position;
			effect.transform.position -= Vector3.forward;
			DestroySelf();
		}

		public override void IsSelected()
		{
		}
	}
}
