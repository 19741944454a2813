/*
 * The plain coloured ball: linked in chains of one colour. Clearing it counts towards the level's
 * ball goal (or adds a point during the end-of-level auto clear), shows the clear effect chosen by
 * the chain length or prop, cracks the ice cubes and ice balls next to it and puts out the fire
 * balls touching it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BallGame
{
	public class GeneralBall : BallBase
	{
		public new void Init(ObjectColor color)
		{
			base.Init(color);
			m_BallType = BallType.General;
			m_Struct.m_Label.SetActive(false);
			ShowHumanAnim((BallGameDefine.HumanAnimType)color);
		}

		protected override void SaveSelf()
		{
			BallGameManager.Instance.DataPool.OnGeneralBallSaved();
		}

		protected override void SaveImpact()
		{
			GameObject effect = BallGameManager.Instance.mFactory.GetEffect(m_SaveEffect, null);
			effect.transform.localPosition = gameObject.transform.position;
			effect.transform.position -= Vector3.forward;

			BallGameData dataPool = BallGameManager.Instance.DataPool;
			List<IceCube> iceCubes = dataPool.GetNearestIceCubeList(transform.position);
			for (int i = iceCubes.Count - 1; i >= 0; i--)
			{
				iceCubes[i].IsSaved(SaveCauseFactor.GeneralBall);
			}
			List<IceBall> iceBalls = dataPool.GetNearestIceBallList(transform.position);
			for (int i = iceBalls.Count - 1; i >= 0; i--)
			{
				iceBalls[i].IsSaved(SaveCauseFactor.GeneralBall);
			}

			//熄灭相邻的火球
			Collider[] near = Physics.OverlapSphere(transform.position, BallGameDefine.MaxBallSavedFireBall);
			for (int i = 0; i < near.Length; i++)
			{
				FireBall fire = near[i].GetComponent<FireBall>();
				if (fire == null && near[i].transform.parent != null)
				{
					fire = near[i].transform.parent.GetComponent<FireBall>();
				}
				if (fire != null)
				{
					fire.IsSaved(SaveCauseFactor.GeneralBall);
				}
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
