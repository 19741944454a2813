/*
 * Holds a UITexture reference for a picture widget; no logic of its own.
 */
using UnityEngine;

public class FBPicWidget : MonoBehaviour {
	public UITexture m_Texture;
}
