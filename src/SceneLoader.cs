using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the scenes that the menus and the game session move between, by their scene names.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    public void LoadMenu()
    {
        SceneManager.LoadScene("Main Menu");
    }

    public void LoadFoyer()
    {
        SceneManager.LoadScene("Foyer");
    }

    public void LoadGameOver()
    {
        SceneManager.LoadScene("Game Over");
    }
}
