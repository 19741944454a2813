/*
 * A coloured ball that bursts: made from a chain of four or five (or by the bomb prop). It links
 * like a ball of its colour and, picked alone, is cleared on its own. When cleared it blasts the
 * balls and blocks around it (not glass balls, colour balls or fire blocks); other bombs and
 * crosses caught in the blast go off in turn.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BallGame
{
	public class BombBall : BallBase
	{
		const float BlastRadius = 1.5f;

		public new void Init(ObjectColor color)
		{
			base.Init(color);
			m_BallType = BallType.Bomb;
			m_Struct.m_Label.SetActive(true);
			UtilityTools.SetBallGameSpriteRender(m_Struct.m_Label, "icon_bomb");
			ShowHumanAnim((BallGameDefine.HumanAnimType)color);
		}

		protected override void SaveSelf()
		{
		}

		protected override void SaveImpact()
		{
			GameObject effect = BallGameManager.Instance.mFactory.GetEffect(EffectType.BombEffect, null);
			effect.transform.localPosition = gameObject.transform.position;
			effect.transform.position -= Vector3.forward;

			List<BallObjectBase> blasted = new List<BallObjectBase>();
			Collider[] near = Physics.OverlapSphere(transform.position, BlastRadius);
			for (int i = 0; i < near.Length; i++)
			{
				BallObjectBase obj = near[i].GetComponent<BallObjectBase>();
				if (obj == null && near[i].transform.parent != null)
				{
					obj = near[i].transform.parent.GetComponent<BallObjectBase>();
				}
				if (obj == null || obj == this || blasted.Contains(obj) ||
					obj is GlassBall || obj is ColorBall || obj is FireBlock)
				{
					continue;
				}
				blasted.Add(obj);
			}

			for (int i = 0; i < blasted.Count; i++)
			{
				BallGameManager.Instance.BallSaveManager.PushBallToSave(blasted[i], SaveCauseFactor.BombBall, true);
			}

			DestroySelf();
		}

		public override void IsSelected()
		{
			if (Selected)
			{
				BallGameManager.Instance.DataPool.HasSpecialBallSelected = true;
				BallGameManager.Instance.DataPool.AddBallToSelectedList(this);
			}
			else
			{
				BallGameManager.Instance.DataPool.RemoveBallFromSelectedList(this);
			}
		}
	}
}
