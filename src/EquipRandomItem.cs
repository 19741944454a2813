/*
 * On click, equips the target equipment with a random entry from the first item database, with
 * random quality and level. It does nothing when no equipment is set or the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// EquipRandomItem explicitly equips a random item to the specified slot.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
    public InvEquipment equipment;

    void OnClick ()
    {
        if (equipment == null) return;

        List<InvBaseItem> items = InvDatabase.list[0].items;
        if (items.Count == 0) return;

        // The int overload of Random.Range gives quality values 0–11.
        int qualityCount = 12;

        // Picks a uniform index in 0 to Count−1.
        int i = Random.Range(0, items.Count);
        InvBaseItem b = items[i];
        InvGameItem item = new InvGameItem(i, b);
        item.quality = (InvGameItem.Quality)Random.Range(0, qualityCount);
        item.itemLevel = NGUITools.RandomRange(b.minItemLevel, b.maxItemLevel);
        equipment.Equip(item);
    }
}
