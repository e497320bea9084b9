using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One state of the game; GameManager keeps a single state enabled at a time.
/// </summary>
public abstract class GameState : MonoBehaviour
{
    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    /// <summary>
    /// Loads the scene; the load ends at the end of the frame and raises SceneManager.sceneLoaded.
    /// </summary>
    protected void LoadLevel(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }
}
