using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes by build index: 0 start-up, 1 main menu, 2 arena, 3 end screen.
/// </summary>
public class LevelLoader : MonoBehaviour
{
    /// <summary>
    /// Loads the scene after the active one in build order.
    /// </summary>
    public void LoadNextLevel()
    {
        LoadLevelByIndex(SceneManager.GetActiveScene().buildIndex + 1);
    }

    /// <summary>
    /// Loads the scene with this build index.
    /// </summary>
    public void LoadLevelByIndex(int levelIndex)
    {
        SceneManager.LoadScene(levelIndex);
    }
}
