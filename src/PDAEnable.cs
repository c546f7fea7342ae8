using System;
using UnityEngine;

/// <summary>
/// Opens and closes the PDA with its key and tells the listeners the new state.
/// </summary>
public class PDAEnable : MonoBehaviour
{
    public static Action<bool> OnPDAStateChange;

    [SerializeField]
    private KeyCode Key = KeyCode.Tab;
    [SerializeField]
    private GameObject PDA;

    private void Update()
    {
        if (!Input.GetKeyDown(Key))
            return;

        PDA.SetActive(!PDA.activeSelf);
        OnPDAStateChange?.Invoke(PDA.activeSelf);
    }
}
