/*
 * A coloured ball that clears a cross: a little cross from the colour-ball combination, a big one
 * from a chain of six or seven (or the cross prop). It links like a ball of its colour and, picked
 * alone, is cleared on its own. When cleared it lays a CrossCollider of its kind over itself, lets
 * it gather the balls, blocks and breakable barriers in the arms that no iron barrier shields, then
 * breaks those barriers and clears those objects; bombs and crosses among them go off in turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BallGame
{
	public class CrossBall : BallBase
	{
		CrossBallType m_CrossType = CrossBallType.LittleCross;

		public void Init(CrossBallType type, ObjectColor color)
		{
			Init(color);
			m_BallType = BallType.Cross;
			m_CrossType = type;
			m_Struct.m_Label.SetActive(true);
			UtilityTools.SetBallGameSpriteRender(m_Struct.m_Label, type == CrossBallType.BigCross ? "icon_sz1" : "icon_sz");
			ShowHumanAnim((BallGameDefine.HumanAnimType)color);
		}

		public CrossBallType GetCrossBallType()
		{
			return m_CrossType;
		}

		protected override void SaveSelf()
		{
		}

		protected override void SaveImpact()
		{
			bool isBig = m_CrossType == CrossBallType.BigCross;
			GameObject effect = BallGameManager.Instance.mFactory.GetEffect(isBig ? EffectType.BigCrossEffect : EffectType.LittleCrossEffect, null);
			effect.transform.localPosition = gameObject.transform.position;
			effect.transform.position -= Vector3.forward;

			GameObject cross = BallGameManager.Instance.mFactory.CreateCrossCollider(isBig ? CrossBallType.BigCross : CrossBallType.LittleCross);
			cross.transform.parent = transform;
			cross.transform.localPosition = Vector3.zero;
			cross.transform.localRotation = Quaternion.identity;
			cross.transform.localScale = Vector3.one;
			CrossCollider crossCollider = cross.GetComponent<CrossCollider>();
			crossCollider.CalculateBalls();
			StartCoroutine(SaveCrossed(crossCollider, isBig ? SaveCauseFactor.BigCrossBall : SaveCauseFactor.LittleCrossBall));
		}

		IEnumerator SaveCrossed(CrossCollider crossCollider, SaveCauseFactor factor)
		{
			yield return null;
			SendTriggers(crossCollider);

			BallGameData dataPool = BallGameManager.Instance.DataPool;
			List<BallObjectBase> balls = new List<BallObjectBase>(dataPool.NeedSavedBallByCross);
			List<BarrierBase> barriers = new List<BarrierBase>(dataPool.NeedCheckBarriersByCross);
			dataPool.NeedSavedBallByCross.Clear();
			dataPool.NeedCheckBarriersByCross.Clear();
			DestroyImmediate(crossCollider.gameObject);

			for (int i = 0; i < barriers.Count; i++)
			{
				if (barriers[i] != null)
				{
					barriers[i].Break();
				}
			}
			for (int i = 0; i < balls.Count; i++)
			{
				if (balls[i] != null && balls[i] != this)
				{
					BallGameManager.Instance.BallSaveManager.PushBallToSave(balls[i], factor, true);
				}
			}

			DestroySelf();
		}

		/// <summary>
		/// The trigger contacts of the cross arms: each ball, block or barrier collider whose position
		/// lies inside an arm box of this cross collider is handed to it.
		/// </summary>
		void SendTriggers(CrossCollider crossCollider)
		{
			Collider[] all = Physics.OverlapSphere(transform.position, 100f);
			for (int i = 0; i < all.Length; i++)
			{
				if (all[i] == null || all[i].GetComponentInParent<CrossCollider>() != null)
				{
					continue;
				}
				// only the objects the arms react to: barriers and balls or blocks (or their child colliders)
				if (all[i].GetComponent<BarrierBase>() == null && all[i].GetComponent<BallObjectBase>() == null &&
					(all[i].transform.parent == null || all[i].transform.parent.GetComponent<BallObjectBase>() == null))
				{
					continue;
				}
				Collider[] at = Physics.OverlapSphere(all[i].transform.position, 0f);
				for (int j = 0; j < at.Length; j++)
				{
					if (at[j] is BoxCollider && at[j].GetComponentInParent<CrossCollider>() == crossCollider)
					{
						crossCollider.OnTriggerStay(all[i]);
						break;
					}
				}
			}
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
