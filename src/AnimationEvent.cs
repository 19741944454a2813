/*
 * Animation event handlers: two callbacks fire game events at animation points, and ShowEffect
 * calls ShowEffect on the nearest parent GainShow.
 */
using UnityEngine;

using Framework.Event;

public class AnimationEvent : MonoBehaviour {

	public void OnSuccessAnimFinished()
	{
		Game.Event.Fire(EventDefine.BallGameWinAnimFinished);
	}
	
	public void OnFailureAnimDown()
	{
		Game.Event.Fire(EventDefine.BallGameFailureAnimDownFinished);
	}
	
	public void ShowEffect()
	{
		this.GetComponentInParent<GainShow>().ShowEffect();
	}
}
