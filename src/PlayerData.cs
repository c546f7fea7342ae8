using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's inventory and stats. The PDA listens to the two events to stay up to date.
/// </summary>
public class PlayerData : MonoBehaviour
{
    public static Action OnAddItemEvent;
    public static Action OnStatChanged;

    public InventoryObject inventory;
    public List<PlayerStat> stats = new List<PlayerStat> { new PlayerStat("Money", 0) };

    public int Money
    {
        get { return stats.Find(_stat => _stat.name == "Money").value; }
        set
        {
            stats.Find(_stat => _stat.name == "Money").value = value;
            OnStatChanged?.Invoke();
        }
    }

    /// <summary>
    /// When the level was entered through the menu, the menu object is still there and the player
    /// takes the name typed into it. The menu object then goes, so the next visit to the menu
    /// hands on its own name.
    /// </summary>
    private void Awake()
    {
        var _menu = FindObjectOfType<MainMenuManager>();
        if (_menu != null)
        {
            name = _menu.Username;
            Destroy(_menu.gameObject);
        }
    }

    public void AddItem(ItemObject _item, int _count)
    {
        inventory.AddItem(_item, _count);
        OnAddItemEvent?.Invoke();
    }

    /// <summary>
    /// Takes _count from the first slot of the item that holds that many. An emptied slot leaves
    /// the inventory.
    /// </summary>
    public bool UseItemInInventory(ItemObject _item, int _count)
    {
        var _slot = inventory.Container.Find(_s => _s.item == _item && _s.count >= _count);
        if (_slot == null)
            return false;

        _slot.AddCount(-_count);
        if (_slot.count == 0)
            inventory.Container.Remove(_slot);
        return true;
    }
}

[Serializable]
public class PlayerStat
{
    public string name;
    public int value;

    public PlayerStat(string _name, int _value)
    {
        name = _name;
        value = _value;
    }
}
