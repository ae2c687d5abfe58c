/*
 * A button action that loads the GamePlay scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonClickActions : MonoBehaviour
{
    public void PlaGame()
    {
        SceneManager.LoadScene("GamePlay");
    }
}
