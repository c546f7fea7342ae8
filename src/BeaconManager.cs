/*
 * Places beacons on a grid when the player clicks the ground. Update fires on a left click,
 * raycasts from the mouse against ObstacleMask and spends one beacon item from the player's
 * inventory. Only if both succeed does PlaceBeacon snap the hit point to the grid and spawn the
 * prefab. The coordinates then go out through the static OnBeaconPlaced event.
 */
using System;
using UnityEngine;

public class BeaconManager : MonoBehaviour
{
    public Action<GameObject> OnBeaconSpawned;

    [SerializeField]
    private GameObject BeaconPrefab;
    [SerializeField]
    private Camera Camera;
    [SerializeField]
    private LayerMask ObstacleMask;
    [SerializeField]
    private float GridSize = 3;

    private PlayerData player;

    /// <summary>
    /// One shared array, overwritten on each placement; every OnBeaconPlaced listener receives this
    /// same instance.
    /// </summary>
    private int[] coords = new int[2];

    public static Action<int[]> OnBeaconPlaced;

    #region Builtin Methods
    private void Awake()
    {
        player = FindObjectOfType<PlayerData>();
        // Subscribed in Awake and removed in OnDestroy, so the static event holds no destroyed
        // manager. Disabling the component stops Update, so clicks place nothing while the PDA is
        // open.
        PDAEnable.OnPDAStateChange += OnPDAChanged;
    }

    private void OnDestroy()
    {
        PDAEnable.OnPDAStateChange -= OnPDAChanged;
    }

    private void OnPDAChanged(bool pdaEnabled)
    {
        enabled = !pdaEnabled;
    }

    private void Update()
    {
        if (!Input.GetMouseButtonDown(0))
            return;

        // A click that misses the ground uses no beacon.
        if (Physics.Raycast(Camera.ScreenPointToRay(Input.mousePosition), out RaycastHit _, 999f, ObstacleMask) &&
            player.UseItemInInventory(BeaconPrefab.GetComponent<Item>().item, 1))
        {
            PlaceBeacon();
            OnBeaconPlaced?.Invoke(coords);
        }
    }
    #endregion

    private void PlaceBeacon()
    {
        if (!Physics.Raycast(Camera.ScreenPointToRay(Input.mousePosition), out RaycastHit _hit, 999f, ObstacleMask))
            return;

        // Snaps to the nearest grid multiple. With GridSize 3, x = 4.4 gives 4.4/3 ≈ 1.47, rounded
        // to 1, so x = 3; z = -5 gives about -1.67, rounded to -2, so -6.
        var _x = Mathf.Round(_hit.point.x / GridSize) * GridSize;
        var _y = Mathf.Round(_hit.point.z / GridSize) * GridSize;
        var _pos = new Vector3(_x, 0, _y);

        var _go = Instantiate(BeaconPrefab, _pos, Quaternion.identity, transform);
        coords[0] = (int)_x;
        coords[1] = (int)_y;

        OnBeaconSpawned?.Invoke(_go);
    }
}
