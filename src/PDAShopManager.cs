using UnityEngine;

public class PDAShopManager : MonoBehaviour
{
    public static PDAShopManager Instance;

    /// <summary>
    /// An Offer's id is its index here.
    /// </summary>
    [SerializeField]
    private ItemObject[] Items;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Spends the item's value from the player's money and adds one to the inventory. When the
    /// money is short nothing changes.
    /// </summary>
    public void Buy(int id)
    {
        var _player = FindObjectOfType<PlayerData>();
        if (_player.Money < Items[id].value)
            return;

        _player.Money -= Items[id].value;
        _player.AddItem(Items[id], 1);
    }
}
