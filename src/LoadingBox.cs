/*
 * Empty component marking a loading box object; it has no behaviour.
 */
using UnityEngine;

public class LoadingBox : MonoBehaviour {

}
