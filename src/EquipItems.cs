/*
 * On start, resolves each listed ID in the item database and equips a new item of that type with a
 * random quality and level on this object's equipment, creating the equipment component if needed.
 * It then removes itself.
 */
using UnityEngine;

/// <summary>
/// Equip items by an array of IDs on start without having to write an explicit script for it.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
    public int[] itemIDs;

    void Start ()
    {
        if (itemIDs != null && itemIDs.Length > 0)
        {
            // Retrieve the equipment component, creating one if it's not there already
            InvEquipment eq = GetComponent<InvEquipment>();
            if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

            // Random.Range with ints excludes the upper bound, so quality is cast from 0–11.
            int qualityCount = 12;

            // Temporarily add each item to the equipment
            for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
            {
                int id = itemIDs[i];
                InvBaseItem o = InvDatabase.FindByID(id);

                if (o != null)
                {
                    InvGameItem item = new InvGameItem(id, o);
                    item.quality = (InvGameItem.Quality)Random.Range(0, qualityCount);
                    item.itemLevel = NGUITools.RandomRange(o.minItemLevel, o.maxItemLevel);
                    eq.Equip(item);
                }
                // IDs not found in the database are skipped with a warning and do not stop the
                // rest.
                else Debug.LogWarning("Can't resolve the item ID of " + id);
            }
        }
        // The component is removed after this single run whether or not anything was equipped, so
        // it never equips twice.
        Destroy(this);
    }
}
