/*
 * The colourless rainbow ball: made from a chain of eight or more (or by the colour prop). It
 * links with a ball of any colour. When a chain with it is cleared the game data sets mAimColor to
 * the chain's colour, and the ball then clears every ball and jelly of that colour on the field.
 * Two or more linked together clear the whole field, which the game data does itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BallGame
{
	public class ColorBall : BallBase
	{
		public ObjectColor mAimColor = ObjectColor.None;

		public void Init()
		{
			m_BallType = BallType.ColorBall;
			UtilityTools.SetBallGameSpriteRender(gameObject, "icon_cai1");
			UtilityTools.SetBallGameSpriteRender(m_Struct.m_Mask, "icon_cai1_mask");
			m_Struct.m_Label.SetActive(false);
			RemoveHumanAnim();
		}

		protected override void SaveSelf()
		{
		}

		protected override void SaveImpact()
		{
			GameObject effect = BallGameManager.Instance.mFactory.GetEffect(EffectType.ColorBallSaveEffect, null);
			effect.transform.localPosition = gameObject.transform.position;
			effect.transform.position -= Vector3.forward;

			if (mAimColor != ObjectColor.None)
			{
				BallGameData dataPool = BallGameManager.Instance.DataPool;
				List<BallObjectBase> aims = dataPool.GetBallInSpawnByColor(mAimColor);
				aims.AddRange(dataPool.GetJellyCubeByColor(mAimColor));
				for (int i = 0; i < aims.Count; i++)
				{
					if (aims[i] == null || aims[i] is ColorBall || aims[i] is FireBall)
					{
						continue;
					}
					BallGameManager.Instance.BallSaveManager.PushBallToSave(aims[i], SaveCauseFactor.ColorBall, true);
				}
				mAimColor = ObjectColor.None;
			}

			DestroySelf();
		}

		public override void IsSelected()
		{
			if (Selected)
			{
				BallGameManager.Instance.DataPool.AddBallToSelectedList(this);
			}
			else
			{
				BallGameManager.Instance.DataPool.RemoveBallFromSelectedList(this);
			}
		}
	}
}
