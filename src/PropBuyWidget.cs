using UnityEngine;

public class PropBuyWidget : MonoBehaviour
{


	// Use this for initialization
	void Start () {
	
	}
	
}
