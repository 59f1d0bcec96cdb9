/*
 * UI button handlers that load a numbered level scene or the main menu scene, or quit the
 * application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class ButtonUIController : MonoBehaviour
{
   
    public void LoadGameLevel(int level)
    {
        // Level 2 loads the scene named Scene_02, while level 12 would give Scene_012.
        SceneManager.LoadScene("Scene_0"+level);
    }
    public void LoadGameMainMenu()
    {
        SceneManager.LoadScene("Main menu");
    }
    public void ExitGame()
    {
        Application.Quit();
    }
}
