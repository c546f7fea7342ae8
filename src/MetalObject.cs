using UnityEngine;

/// <summary>
/// Script attached to all metal objects.
/// Currently only does nothing, but this information may be needed later
/// </summary>
public class MetalObject : MonoBehaviour
{ 
}
