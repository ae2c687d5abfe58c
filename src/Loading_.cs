using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loading screen that loads a scene.
/// </summary>
public class Loading_ : Loading
{
    /// <summary>
    /// The pause menu leaves the time scale at 0, so it is set back to 1 first.
    /// </summary>
    public void levelName(string name)
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(name);
    }
}
