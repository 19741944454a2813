/*
 * Item slot bound to one equipment slot type, reading and swapping items through the assigned
 * equipment.
 */
using UnityEngine;

/// <summary>
/// Slot that represents one type of equipment..
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
    public InvEquipment equipment;
    public InvBaseItem.Slot slot;

    protected override InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }

    protected override InvGameItem Replace (InvGameItem item)
    {
        // With no equipment, the offered item is returned unchanged, so nothing is taken from the
        // caller.
        return (equipment != null) ? equipment.Replace(slot, item) : item;
    }
}
