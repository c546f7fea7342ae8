/*
 * Inventory asset kept as a list of item/count slots. AddItem merges into the first slot for the
 * same stackable asset, or else appends a slot. Adding a stackable item with 2 and then 3 gives
 * one slot of 5; adding a non-stackable item twice gives two slots.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Inventory", menuName = "Inventory System/Inventory")]
public class InventoryObject : ScriptableObject
{
    public List<InventorySlotObject> Container = new List<InventorySlotObject>();

    public void AddItem(ItemObject _item, int _count)
    {
        bool hasItem = false;
        for (int i = 0; i < Container.Count; i++)
        {
            // Matches by asset reference, so two different assets with equal fields stay separate.
            if (Container[i].item == _item && Container[i].item.stackable)
            {
                Container[i].AddCount(_count);
                hasItem = true;
                break;
            }
        }
        if (!hasItem)
        {
            Container.Add(new InventorySlotObject(_item, _count));
        }
    }
}

[System.Serializable]
public class InventorySlotObject
{
    public ItemObject item;
    public int count;

    public InventorySlotObject(ItemObject _item, int _count)
    {
        item = _item;
        count = _count;
    }

    public void AddCount(int _count)
    {
        count += _count;
    }
}
