/*
 * Keeps at most one instance of a prefab as a child of this attachment point, replacing it only
 * when a different prefab is passed.
 */
using UnityEngine;

/// <summary>
/// Script attached to objects that represent attachment points (the weapon's hand or head, for example).
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot;

	/// <summary>
	/// The prefab currently attached, compared on each call to skip redundant instancing.
	/// </summary>
	GameObject mPrefab;
	/// <summary>
	/// The live instance of mPrefab parented under this transform.
	/// </summary>
	GameObject mChild;

	/// <summary>
	/// Instantiate the attachment and attach it to this object.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// Passing the same prefab returns the existing child untouched; a new prefab destroys the
		// old child first.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null)
			{
				Destroy(mChild);
			}

			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = Instantiate(prefab, t.position, t.rotation) as GameObject;
				Transform ct = mChild.transform;
				// After parenting, local position, rotation and scale are reset so the child sits
				// exactly on the point regardless of the parent's scale.
				ct.parent = t;
				ct.localPosition = Vector3.zero;
				ct.localRotation = Quaternion.identity;
				ct.localScale = Vector3.one;

			}
		}
		return mChild;
	}
}
