/*
 * Base asset for inventory items. Its name field hides the inherited Object.name.
 */
using UnityEngine;

public class ItemObject : ScriptableObject
{
    [HideInInspector]
    public int id;
    public string name;
    public int value;
    public bool stackable;
    public Sprite sprite;
    [TextArea(5, 10)]
    public string description;
}
