/*
 * Sets its object's y to the UI camera's y on Start or on each AdjustManually call.
 */
using UnityEngine;
public class CenterInCamera : MonoBehaviour 
{
	void Start ()
	{
		AdjustManually();
	}
	
	public void AdjustManually()
	{
		var y = Game.GameConfig.m_UICamera.transform.position.y;
		transform.position = new Vector3(transform.position.x, y, transform.position.z);
	}
}
