/*
 * Item slot bound to one index of an item storage, reading and swapping items through that
 * storage.
 */
using UnityEngine;

/// <summary>
/// Slot that represents one slot of an item storage.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
    public UIItemStorage storage;
    public int slot;

    protected override InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }

    protected override InvGameItem Replace (InvGameItem item)
    {
        // With no storage, the offered item is handed back as is, so the swap has no effect.
        return (storage != null) ? storage.Replace(slot, item) : item;
    }
}
