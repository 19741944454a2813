using UnityEngine;

public class StartGame : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		Game game = Game.Instance;
		
		Social.SetAppKey(BallGameDefine.UMengAppKey);
	}
}
