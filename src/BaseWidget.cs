/*
 * Empty MonoBehaviour base; UIManager finds and closes widgets through this component.
 */
using UnityEngine;

public class BaseWidget : MonoBehaviour {
}
