/*
 * Empty ItemObject subclass that adds a create-menu entry for default items.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Default object", menuName = "Inventory System/Items/Default Item")]
public class DefaultObject : ItemObject
{
}
