/*
 * PDA panel showing the player's inventory and stats. While enabled, it listens to inventory,
 * stat, health and beacon events. Each refresh destroys the old rows and creates new ones from
 * prefabs under the grids. The stats list puts a health row first when the player has Health;
 * RefreshHealth then updates only that row's text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PDAInventory : MonoBehaviour
{
    PlayerData player;
    
    public static PDAInventory Instance;

    public Text playerNameLabel;
    public GameObject PlayerStatsGrid;
    public GameObject PlayerStatPrefab;

    public GameObject inventoryGrid;
    public GameObject inventoryItemPrefab;

    List<GameObject> statslots = new List<GameObject>();
    List<GameObject> slots = new List<GameObject>();

    private void Awake()
    {
        // A second panel destroys its whole GameObject, not just this component.
        if (Instance != null)
            Destroy(gameObject);
        else
            Instance = this;
    }

    void Start()
    {
        player = FindObjectOfType<PlayerData>();
        RefreshStatsUI();
        playerNameLabel.text = player.name;
    }

    private void OnEnable()
    {
        // Events only arrive while the PDA is enabled, so both lists are filled each time it opens.
        player = FindObjectOfType<PlayerData>();
        RefreshUI();
        RefreshStatsUI();
        // Removed again in OnDisable, so these static events never call a closed panel.
        PlayerData.OnAddItemEvent += RefreshUI;
        PlayerData.OnStatChanged += RefreshStatsUI;
        Health.OnHealthChanged += RefreshHealth;
        BeaconManager.OnBeaconPlaced += BeaconPlaced;
    }

    private void OnDisable()
    {
        PlayerData.OnAddItemEvent -= RefreshUI;
        PlayerData.OnStatChanged -= RefreshStatsUI;
        Health.OnHealthChanged -= RefreshHealth;
        BeaconManager.OnBeaconPlaced -= BeaconPlaced;
    }

    /// <summary>
    /// Placing a beacon spends an inventory item, so the item list is rebuilt; coords is not used.
    /// </summary>
    public void BeaconPlaced(int[] coords)
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        for (int i = 0; i < slots.Count; i++)
        {
            // Destroy takes effect at the end of the frame, but the list is cleared at once, so
            // rows are never counted twice.
            Destroy(slots[i].gameObject);
        }
        slots.Clear();

        for (int i = 0; i < player.inventory.Container.Count; i++)
        {
            GameObject obj = Instantiate(inventoryItemPrefab);
            slots.Add(obj);

            // Passing false keeps the prefab's local layout instead of its world position.
            obj.transform.SetParent(inventoryGrid.transform, false);
            // Relies on the prefab's child order: the first Image is the icon, the first Text the
            // name, the second Text the count.
            obj.GetComponentsInChildren<Image>()[0].sprite = player.inventory.Container[i].item.sprite;
            obj.GetComponentsInChildren<Text>()[0].text = player.inventory.Container[i].item.name;
            if (player.inventory.Container[i].item.stackable)
                obj.GetComponentsInChildren<Text>()[1].text = player.inventory.Container[i].count.ToString();
            else
                obj.GetComponentsInChildren<Text>()[1].text = string.Empty;

        }
    }

    public void RefreshStatsUI()
    {
        for (int i = 0; i < statslots.Count; i++)
        {
            Destroy(statslots[i].gameObject);
        }
        statslots.Clear();

        var _health = player.GetComponent<Health>();
        if(_health != null)
        {
            GameObject obj = Instantiate(PlayerStatPrefab);
            statslots.Add(obj);
            obj.transform.SetParent(PlayerStatsGrid.transform, false);

            // This row is statslots[0], the slot RefreshHealth rewrites.
            obj.GetComponent<Text>().text = "Health: " + _health.Value;
        }

        for (int i = 0; i < player.stats.Count; i++)
        {
            GameObject obj = Instantiate(PlayerStatPrefab);
            statslots.Add(obj);

            obj.transform.SetParent(PlayerStatsGrid.transform, false);
            obj.GetComponentsInChildren<Text>()[0].text = player.stats[i].name + ": " + player.stats[i].value;
        }
    }

    public void RefreshHealth(float _health)
    {
        // The int cast truncates: 37.8 shows as "Health: 37".
        statslots[0].GetComponent<Text>().text = "Health: " + (int)_health;
    }
}
