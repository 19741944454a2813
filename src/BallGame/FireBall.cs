/*
 * The burning ball (yellow, never linked). After a turn in which no fire ball was put out, the
 * game data asks one fire ball to set fire to a general ball touching it, which becomes a fire
 * ball that cannot spread again within that turn (CanNotFiredOtherInTimes holds the turn it was lit
 * in, -1 for none). Clearing a ball next to it puts it out, which the game data records for the
 * turn.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BallGame
{
	public class FireBall : BallBase
	{
		public int CanNotFiredOtherInTimes = -1;

		public void Init()
		{
			Init(ObjectColor.Yellow);
			m_BallType = BallType.FireBall;
			UtilityTools.SetBallGameSpriteRender(gameObject, FireBallIcon.icon_fire.ToString());
			UtilityTools.SetBallGameSpriteRender(m_Struct.m_Mask, FireBallIcon.icon_fire.ToString() + "_mask");
			m_Struct.m_Label.SetActive(false);
			ShowHumanAnim(BallGameDefine.HumanAnimType.huang);

			if (m_Struct.m_EffectRoot.FindChild(EffectType.FireBallEffect.ToString()) == null)
			{
				GameObject fire = BallGameManager.Instance.mFactory.CreateEffect(EffectType.FireBallEffect);
				fire.transform.parent = m_Struct.m_EffectRoot;
				fire.transform.localPosition = Vector3.zero;
				fire.transform.localScale = Vector3.one;
			}
		}

		/// <summary>
		/// 点燃一个相邻的普通球, 成功返回true
		/// </summary>
		public bool FiredGeneralBall()
		{
			BallGameData dataPool = BallGameManager.Instance.DataPool;
			if (CanNotFiredOtherInTimes == dataPool.Times)
			{
				return false;
			}

			List<GeneralBall> near = new List<GeneralBall>();
			Collider[] box = Physics.OverlapSphere(transform.position, BallGameDefine.MaxFiredBallDisByFireBall);
			for (int i = 0; i < box.Length; i++)
			{
				GeneralBall ball = box[i].GetComponent<GeneralBall>();
				if (ball == null && box[i].transform.parent != null)
				{
					ball = box[i].transform.parent.GetComponent<GeneralBall>();
				}
				if (ball == null || near.Contains(ball) ||
					BallGameManager.Instance.BallSaveManager.CheckIfInAlreadySave(ball.Uni_ID))
				{
					continue;
				}
				near.Add(ball);
			}

			if (near.Count <= 0)
			{
				return false;
			}

			GeneralBall aim = near[UnityEngine.Random.Range(0, near.Count)];
			dataPool.ConvertBallTypeWithoutDestroy(aim.gameObject, BallType.FireBall, ObjectColor.Yellow, dataPool.Times);
			return true;
		}

		protected override void SaveSelf()
		{
			BallGameManager.Instance.DataPool.OnFireBallSaved();
		}

		protected override void SaveImpact()
		{
			GameObject effect = BallGameManager.Instance.mFactory.GetEffect(EffectType.FireBallSavedEffect, null);
			effect.transform.localPosition = gameObject.transform.position;
			effect.transform.position -= Vector3.forward;
			DestroySelf();
		}

		public override void IsSelected()
		{
		}
	}
}
