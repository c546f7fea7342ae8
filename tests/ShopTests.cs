using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ShopTests
{
    [Fact]
    public void BuyingSpendsTheValueAndStacksTheItem()
    {
        Engine.Reset();
        var _beacon = ScriptableObject.CreateInstance<BeaconObject>();
        _beacon.value = 10;
        _beacon.stackable = true;
        var _player = new GameObject("Player").AddComponent<PlayerData>();
        _player.inventory = ScriptableObject.CreateInstance<InventoryObject>();
        _player.AddItem(_beacon, 2);
        var _shop = new GameObject("Shop").AddComponent<PDAShopManager>();
        typeof(PDAShopManager).GetField("Items", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(_shop, new ItemObject[] { _beacon });
        _player.Money = 15;

        new GameObject("Offer").AddComponent<Offer>().BuySelf();
        Assert.Equal(5, _player.Money);
        Assert.Equal(3, _player.inventory.Container[0].count);

        PDAShopManager.Instance.Buy(0);
        Assert.Equal(5, _player.Money);
        Assert.Single(_player.inventory.Container);
        Assert.Equal(3, _player.inventory.Container[0].count);
    }
}
