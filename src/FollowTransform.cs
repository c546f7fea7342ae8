/*
 * Each frame copies Target's position onto this object, but not its rotation.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour
{
    [SerializeField]
    private Transform Target;
    private void Update()
    {
        if (Target == null)
            return;

        transform.position = Target.position;
    }
}
