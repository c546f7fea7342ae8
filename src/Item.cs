/*
 * Links a scene object or prefab to its ItemObject asset; BeaconManager reads it off the beacon
 * prefab.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    public ItemObject item;
}
