/*
 * Schedules destruction of its own GameObject Delay seconds after Awake.
 */
using UnityEngine;

public class DestroyAfterDelay : MonoBehaviour
{
    [SerializeField]
    private float Delay;

    private void Awake()
    {
        Destroy(gameObject, Delay);
    }
}
