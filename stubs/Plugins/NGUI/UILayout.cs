// Stand-in for NGUI (layout): UIScrollView (drag-finished notification) and UIGrid (rows of children).
using System;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	[NonSerialized]
	public OnDragNotification onDragFinished;
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	// Children per row; 0 puts every child in one row.
	public int maxPerLine = 0;

	// Lays the active children out in child order: left to right, rows going down.
	public void Reposition()
	{
		Transform t = transform;
		int index = 0;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			int column = maxPerLine > 0 ? index % maxPerLine : index;
			int row = maxPerLine > 0 ? index / maxPerLine : 0;
			child.localPosition = new Vector3(column * cellWidth, -row * cellHeight, child.localPosition.z);
			index++;
		}
	}
}
