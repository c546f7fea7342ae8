using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour
{
    public InputField usernameInput;
    private string username = string.Empty;

    public string scene = "TestGeneration";

    void Start()
    {
        // The menu object persists into the scenes it loads.
        DontDestroyOnLoad(gameObject);
    }

    public string Username { get; }

    /// <summary>
    /// Always returns true, so EnterGame always loads the scene.
    /// </summary>
    public bool GetUsername()
    {
        return true;
    }

    public void EnterGame()
    {
        if (!GetUsername()) return;

        LoadScene(scene);
    }

    public void LoadScene(string _scene) { SceneManager.LoadScene(_scene); }
    public void QuitGame() { Application.Quit(); }
}
