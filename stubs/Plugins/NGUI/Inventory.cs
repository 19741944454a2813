// Stand-in for NGUI's inventory example: InvBaseItem, InvGameItem, InvDatabase, InvEquipment, UIItemSlot, UIItemStorage.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InvBaseItem
{
	public enum Slot
	{
		None,
		Weapon,
		Shield,
		Body,
		Shoulders,
		Bracers,
		Boots,
		Trinket,
		_LastDoNotUse,
	}

	public int id16;
	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	// Instantiated on the equipment's attachment points of this slot.
	public GameObject attachment;
}

[Serializable]
public class InvGameItem
{
	// Twelve grades, lowest first (callers pick one of 0..11).
	public enum Quality
	{
		Junk,
		Poor,
		Worn,
		Common,
		Sturdy,
		Fine,
		Superior,
		Rare,
		Masterwork,
		Epic,
		Legendary,
		Mythic,
	}

	public int baseItemID;
	public Quality quality = Quality.Common;
	public int itemLevel = 1;

	[NonSerialized]
	InvBaseItem mBaseItem;

	public InvGameItem(int id, InvBaseItem bi)
	{
		baseItemID = id;
		mBaseItem = bi;
	}

	public InvBaseItem baseItem
	{
		get
		{
			if (mBaseItem == null)
			{
				mBaseItem = InvDatabase.FindByID(baseItemID);
			}
			return mBaseItem;
		}
	}
}

public class InvDatabase : MonoBehaviour
{
	static readonly List<InvDatabase> mList = new List<InvDatabase>();

	// The enabled databases.
	public static InvDatabase[] list
	{
		get
		{
			return mList.ToArray();
		}
	}

	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	void OnEnable()
	{
		mList.Add(this);
	}

	void OnDisable()
	{
		mList.Remove(this);
	}

	// id = (databaseID << 16) | id16.
	public static InvBaseItem FindByID(int id)
	{
		int dbID = id >> 16;
		int id16 = id & 0xFFFF;
		foreach (InvDatabase db in mList)
		{
			if (db.databaseID != dbID)
			{
				continue;
			}
			foreach (InvBaseItem item in db.items)
			{
				if (item.id16 == id16)
				{
					return item;
				}
			}
		}
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse];

	// Puts the item in its slot; returns the item it replaced (or the item itself when it has no slot).
	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null)
		{
			return item;
		}
		return Replace(item.baseItem.slot, item);
	}

	// Puts the item (or null) in the slot and attaches its prefab on that slot's points; returns the previous item.
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		int index = (int)slot;
		if (index <= 0 || index >= mItems.Length)
		{
			return item;
		}
		if (item != null && item.baseItem != null && item.baseItem.slot != slot)
		{
			return item;
		}
		InvGameItem previous = mItems[index];
		mItems[index] = item;
		GameObject prefab = (item != null && item.baseItem != null) ? item.baseItem.attachment : null;
		foreach (InvAttachmentPoint point in GetComponentsInChildren<InvAttachmentPoint>())
		{
			if (point.slot == slot)
			{
				point.Attach(prefab);
			}
		}
		return previous;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		int index = (int)slot;
		return (index > 0 && index < mItems.Length) ? mItems[index] : null;
	}
}

public abstract class UIItemSlot : MonoBehaviour
{
	protected abstract InvGameItem observedItem { get; }

	protected abstract InvGameItem Replace(InvGameItem item);
}

public class UIItemStorage : MonoBehaviour
{
	public int maxItemCount = 8;
	public int maxRows = 4;
	public int maxColumns = 4;

	List<InvGameItem> mItems = new List<InvGameItem>();

	// One entry per slot (null when empty), maxItemCount long.
	public List<InvGameItem> items
	{
		get
		{
			while (mItems.Count < maxItemCount)
			{
				mItems.Add(null);
			}
			return mItems;
		}
	}

	public InvGameItem GetItem(int slot)
	{
		return (slot >= 0 && slot < items.Count) ? items[slot] : null;
	}

	// Puts the item in the slot and returns the previous one; out of range, the item comes back.
	public InvGameItem Replace(int slot, InvGameItem item)
	{
		if (slot < 0 || slot >= maxItemCount)
		{
			return item;
		}
		InvGameItem previous = items[slot];
		items[slot] = item;
		return previous;
	}
}
