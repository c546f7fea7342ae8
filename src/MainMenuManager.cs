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

    public string Username { get { return username; } }

    /// <summary>
    /// Takes the typed name and answers whether there is one, so an empty name keeps the menu.
    /// </summary>
    public bool GetUsername()
    {
        username = usernameInput.text;
        return username != string.Empty;
    }

    public void EnterGame()
    {
        if (!GetUsername()) return;

        LoadScene(scene);
    }

    public void LoadScene(string _scene) { SceneManager.LoadScene(_scene); }
    public void QuitGame() { Application.Quit(); }
}
