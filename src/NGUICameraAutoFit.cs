/*
 * On start, sets the UI camera's orthographic size to ActiveHeight over ScreenHeightMax and raises
 * it by half their difference.
 */
using UnityEngine;

public class NGUICameraAutoFit : MonoBehaviour {

	void Start () 
	{
		Camera uicamera = GetComponent<Camera>();
		uicamera.orthographicSize = BallGameDefine.ActiveHeight/BallGameDefine.ScreenHeightMax;
		
		float offsetY = (BallGameDefine.ActiveHeight - BallGameDefine.ScreenHeightMax) / 2;
		
		uicamera.transform.localPosition = new Vector3(uicamera.transform.localPosition.x, uicamera.transform.localPosition.y+offsetY, 0);
	}
}
