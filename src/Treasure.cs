/*
 * Win trigger. On the first touch from an object on a layer in PlayerMask, it plays a sound and
 * animation and raises OnGameWon at once. After Delay seconds it loads the Menu scene.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Treasure : MonoBehaviour
{
    public static Action OnGameWon;

    [SerializeField]
    private float Delay = 3;

    [SerializeField]
    private LayerMask PlayerMask;
    [SerializeField]
    private AudioClip SFXPickUp;

    [SerializeField]
    private Animator Animator;

    private bool _won;

    /// <summary>
    /// Only objects on a layer in PlayerMask trigger the win, and only the first touch does.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (_won || (PlayerMask.value & (1 << collision.gameObject.layer)) == 0)
            return;

        // Set before the coroutine starts, so repeated touches raise OnGameWon only once.
        _won = true;
        StartCoroutine(Win());
    }

    private IEnumerator Win()
    {
        if (SFXPickUp != null)
            AudioSource.PlayClipAtPoint(SFXPickUp, transform.position);
        if(Animator != null)
            Animator.SetTrigger("Pickup");

        // Listeners are told before the wait, so they can react during the Delay seconds.
        OnGameWon?.Invoke();
        yield return new WaitForSeconds(Delay);

        SceneManager.LoadScene("Menu");
        Destroy(gameObject);
    }

    public void OnAnimationEnd()
    {

    }
}
