using System;
using UnityEngine;

public class Junk : MonoBehaviour
{
    public static Action OnPickedUp;

    [SerializeField]
    private LayerMask PlayerMask;
    [SerializeField]
    private int Reward = 20;
    [SerializeField]
    private AudioClip SFXPickUp;

    [SerializeField]
    private Animator Animator;

    private bool _pickedUp;

    /// <summary>
    /// Only objects on a layer in PlayerMask pick up junk. The check tests that layer's bit in the
    /// mask. Only the first touch pays.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (_pickedUp || (PlayerMask.value & (1 << collision.gameObject.layer)) == 0)
            return;

        _pickedUp = true;
        PickUpJunk();
        OnPickedUp?.Invoke();
    }

    private void PickUpJunk()
    {
        FindObjectOfType<PlayerData>().Money += Reward;

        if (SFXPickUp != null)
            AudioSource.PlayClipAtPoint(SFXPickUp, transform.position);

        Animator?.SetTrigger("Pickup");
        Debug.Log("Pickup");
    }

    /// <summary>
    /// Public so an animation event can call it. The junk is removed here, not at pickup.
    /// </summary>
    public void OnAnimationEnd()
    {
        Debug.Log("Destroy");
        Destroy(gameObject);
    }
}
