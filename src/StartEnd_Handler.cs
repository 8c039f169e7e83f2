/*
 * Button handlers that load the scene named Level or quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartEnd_Handler : MonoBehaviour
{
    public void StartGame()
    {
        SceneManager.LoadScene("Level");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
