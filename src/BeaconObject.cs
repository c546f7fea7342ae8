/*
 * Empty ItemObject subclass that adds a create-menu entry for beacon items.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Beacon object", menuName = "Inventory System/Items/Beacon Item")]
public class BeaconObject : ItemObject
{
}
