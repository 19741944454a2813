using UnityEngine;

public class BaseWindow : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
}
