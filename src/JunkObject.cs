/*
 * Junk item asset; its value field hides the inherited ItemObject.value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Junk object", menuName = "Inventory System/Items/Junk Item")]
public class JunkObject : ItemObject
{
    public int value;
}
