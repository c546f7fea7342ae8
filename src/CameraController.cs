/*
 * Keeps the camera at a fixed world-space offset from Target and aims it at Target plus
 * LookOffset.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    [SerializeField]
    private Transform Target;
    [SerializeField]
    private Vector3 PositionOffset;
    [SerializeField]
    private Vector3 LookOffset;

    /// <summary>
    /// LateUpdate runs after every Update, so the target has already moved this frame.
    /// </summary>
    private void LateUpdate()
    {
        if (Target == null)
            return;

        transform.position = Target.position + PositionOffset;
        transform.LookAt(Target.position + LookOffset);
    }
}
