/*
 * Tracks a value from 100 down by each Hit and broadcasts every new value.
 */
using System;
using UnityEngine;

public class Health : MonoBehaviour
{
    public static Action<float> OnHealthChanged;

    public float Value { get; private set; } = 100;

    public void Hit(float damage)
    {
        Value -= damage;
        OnHealthChanged?.Invoke(Value);
    }
}
