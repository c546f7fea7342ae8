using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class alerts the detection script of the 
/// metal detector when it detects metal in its range.
/// </summary>
public class MetalDetector : MonoBehaviour
{
    public Action<float> OnMetalDetected;

    [SerializeField]
    private float MaxRange;

    [SerializeField]
    private AnimationCurve DetectionCurve;
    [SerializeField]
    private float DefaultDelay = 1;
    [SerializeField]
    private float DelayMultiplier = 4;
    [SerializeField]
    private AudioClip[] SFXs;

    /// <summary>
    /// Filled by trigger enter and exit. An object destroyed inside the range leaves a null entry,
    /// which UpdateDelay drops.
    /// </summary>
    private List<MetalObject> _metalObjectsInRange;
    private SphereCollider _collider;

    private Vector3 _dirToNearest;
    private float _delay;
    private float timer;

    private void Awake()
    {
        _metalObjectsInRange = new List<MetalObject>();
        // Needs a SphereCollider on the same object as the detection trigger. SetRange resizes it.
        _collider = GetComponent<SphereCollider>();
    }

    private void Update()
    {
        UpdateDelay();
        HandleTimer();
    }

    /// <summary>
    /// Responsible for detecting metal in range
    /// </summary>
    private void HandleTimer()
    {
        // The beep interval is the curve value times DelayMultiplier. A curve value of 0.25 with
        // multiplier 4 gives one beep per second.
        timer += Time.deltaTime;

        // With nothing in range, float.MaxValue times the multiplier overflows to infinity, so no
        // beep plays.
        if (timer >= _delay * DelayMultiplier)
        {
            timer = 0;
            Detect();
        }
    }
    private void Detect()
    {
        // A temporary source with spatialBlend 0 plays at full volume wherever the detector is. It
        // is removed after 2 seconds.
        GameObject _go = new GameObject("Sonar SFX");
        AudioSource _source = _go.AddComponent<AudioSource>();
        _source.spatialBlend = 0;
        // SFXs must not be empty, or the indexing throws.
        _source.clip = SFXs[UnityEngine.Random.Range(0, SFXs.Length)];
        _source.Play();
        Destroy(_go, 2);

        // Passes the distance to the nearest object, not a direction.
        OnMetalDetected?.Invoke(_dirToNearest.magnitude);
    }

    /// <summary>
    /// Updates the delay until the next detection interval
    /// </summary>
    private void UpdateDelay()
    {
        _metalObjectsInRange.RemoveAll(_metal => _metal == null);
        if (_metalObjectsInRange.Count > 0)
        {
            // Starts longer than MaxRange.
            _dirToNearest = Vector3.one * (MaxRange + 1);
            for (int i = 0; i < _metalObjectsInRange.Count; i++)
            {
                if (_metalObjectsInRange[i] == null)
                    continue;
                var _dir = _metalObjectsInRange[i].transform.position - transform.position;

                if (_dir.magnitude < _dirToNearest.magnitude)
                    _dirToNearest = _dir;
            }

            // Curve input is 0 at the detector and 1 at MaxRange. For example, 5 units with
            // MaxRange 10 gives 0.5. MaxRange must not be 0.
            _delay = DetectionCurve.Evaluate(_dirToNearest.magnitude / MaxRange);
            Debug.DrawRay(transform.position, _dirToNearest, Color.red);
        }
        else
        {
            _delay = float.MaxValue;
        }
    }

    /// <summary>
    /// Updates the range of the metal detector
    /// </summary>
    public void SetRange(float range)
    {
        MaxRange = range;
        _collider.radius = range;
    }

    /// <summary>
    /// Only colliders with a MetalObject, such as a Mine, are tracked.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (!other.TryGetComponent<MetalObject>(out var _metal))
            return;

        _metalObjectsInRange.Add(_metal);
    }
    private void OnTriggerExit(Collider other)
    {
        if (!other.TryGetComponent<MetalObject>(out var _metal))
            return;

        // Removes a single matching entry.
        _metalObjectsInRange.Remove(_metal);
    }
}
