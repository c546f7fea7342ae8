/*
 * Scene singleton that caches the main camera and loads the UI scene additively on top of the
 * current one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Director : MonoBehaviour
{
    public static Director Instance;

    public Camera MainCamera { get; private set; }

    [SerializeField]
    private string UIScene = "PDA";

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
        {
            // A duplicate removes only this component; its GameObject stays.
            Destroy(this);
            return;
        }

        MainCamera = Camera.main;

        SceneManager.LoadScene(UIScene, LoadSceneMode.Additive);
    }
}
