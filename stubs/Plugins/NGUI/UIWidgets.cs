// Stand-in for NGUI (UI widgets): UIRect, UIWidget, UILabel, UISprite, UIAtlas, UITexture, UIPanel.
using System;
using UnityEngine;

/// <summary>
/// Empty here; NGUI sizes the widget to its texture's pixels.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
	public float alpha = 1f;
}

public class UIWidget : UIRect
{
	public virtual void MakePixelPerfect()
	{
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

[Serializable]
public class UIAtlas
{
	public string name;
}

public class UISprite : UIWidget
{
	public enum Flip
	{
		Nothing,
		Horizontally,
		Vertically,
		Both,
	}

	public UIAtlas atlas;
	public string spriteName;
	public Flip flip = Flip.Nothing;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : UIRect
{
	public Vector2 clipOffset;
}
