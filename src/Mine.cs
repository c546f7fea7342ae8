/*
 * Buried metal object that explodes on the first touch from an object on a layer in PlayerMask. It
 * plays the activation sound and animation, then waits ExplosionDelay seconds. It then damages
 * each Health within ExplosionRadius, scaled by DamageFalloff, plays the explosion sound and
 * effect, and destroys itself.
 */
using System.Collections;
using UnityEngine;

public class Mine : MetalObject
{
    [SerializeField]
    private float ExplosionRadius = 4;
    [SerializeField]
    private float ExplosionDelay = 2;

    [SerializeField]
    private AnimationCurve DamageFalloff;

    [SerializeField]
    private float Damage = 120;

    [SerializeField]
    private LayerMask PlayerMask;

    [SerializeField]
    private AudioClip SFXActivate;
    [SerializeField]
    private AudioClip SFXExplode;

    [SerializeField]
    private GameObject VFXExplosion;
    [SerializeField]
    private Animator Animator;

    private bool _activated;

    /// <summary>
    /// Only the first touch starts the explosion.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        // Tests the touching object's layer bit: layer 8 needs bit 1<<8 = 256 set in the mask.
        if (_activated || (PlayerMask.value & (1 << collision.gameObject.layer)) == 0)
            return;

        // Set before the coroutine starts, so further collisions during the delay start no second
        // explosion.
        _activated = true;
        StartCoroutine(Explode());
    }

    private IEnumerator Explode()
    {
        if (SFXActivate != null)
            AudioSource.PlayClipAtPoint(SFXActivate, transform.position);


        Animator?.SetTrigger("Pickup");

        yield return new WaitForSeconds(ExplosionDelay);

        // Collects every collider in range; only those with a Health component take damage.
        var _hits = Physics.OverlapSphere(transform.position, ExplosionRadius);

        if (_hits != null && _hits.Length > 0)
        {
            DealDamageToAll(_hits);
        }

        if (SFXExplode != null)
            AudioSource.PlayClipAtPoint(SFXExplode, transform.position);
        if (VFXExplosion != null)
            Instantiate(VFXExplosion, transform.position, Quaternion.identity);

        // PlayClipAtPoint makes its own temporary source, so the explosion sound continues after
        // the mine is destroyed.
        Destroy(gameObject);
    }

    private void DealDamageToAll(Collider[] hits)
    {
        for (int i = 0; i < hits.Length; i++)
        {
            var _health = hits[i].GetComponent<Health>();
            if (_health != null)
            {
                var _dist = Vector3.Distance(transform.position, hits[i].transform.position);
                // The curve gets 1 at the centre and 0 at the edge. With radius 4 and distance 1,
                // damage is 120 × DamageFalloff(0.75).
                var _damage = Damage * DamageFalloff.Evaluate(1 - _dist / ExplosionRadius);
                _health.Hit(_damage);
            }
        }
    }
    
    public void OnAnimationEnd()
    {

    }
}
