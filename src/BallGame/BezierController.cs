/*
 * Flies a freed figure to the score label: from where it stands when Init is called to toPos along
 * a quadratic Bezier curve bending through (start x, target y), over BallGameDefine.BezierFlyTime
 * seconds of game time, then destroys its object.
 */
using UnityEngine;

namespace BallGame
{
	public class BezierController : MonoBehaviour
	{
		Vector3 mFrom;
		Vector3 mControl;
		Vector3 mTo;
		float mElapsed = -1f;

		public void Init(Vector3 toPos)
		{
			mFrom = transform.position;
			mTo = toPos;
			mControl = new Vector3(mFrom.x, mTo.y, mFrom.z);
			mElapsed = 0f;
		}

		void Update()
		{
			if (mElapsed < 0f)
			{
				return;
			}
			mElapsed += Time.deltaTime;
			float t = mElapsed / BallGameDefine.BezierFlyTime;
			if (t > 1f)
			{
				t = 1f;
			}
			float u = 1f - t;
			transform.position = mFrom * (u * u) + mControl * (2f * u * t) + mTo * (t * t);
			if (t >= 1f)
			{
				mElapsed = -1f;
				Destroy(gameObject);
			}
		}
	}
}
