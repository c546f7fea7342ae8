/*
 * Empty ItemObject subclass that adds a create-menu entry for flag items.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Flag object", menuName = "Inventory System/Items/Flag Item")]
public class FlagObject : ItemObject
{
}
