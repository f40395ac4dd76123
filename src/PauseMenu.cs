/*
 * Escape toggles a pause panel. Opening the panel turns off Hook clicks and Shoot firing, and
 * Resume turns them back on.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    public GameObject Menu;
    void Start()
    {
        Menu.SetActive(false);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Menu.activeSelf == true)
            {
                Resume();
            }
            else
            {
                Menu.SetActive(true);
                // Shoot's cooldown coroutine also checks this panel, so a cooldown that ends while
                // paused leaves shooting off.
                FindObjectOfType<Hook>().CanClick = false;
                FindObjectOfType<Shoot>().CanShoot = false;
            }

        }
    }
    public void Resume()
    {
        Menu.SetActive(false);
        FindObjectOfType<Hook>().CanClick = true;
        FindObjectOfType<Shoot>().CanShoot = true;
    }

    public void ResetLevel()
    {
        // Restarts by reloading the active scene's build index through LevelTransition.
        FindObjectOfType<LevelTransition>().Load(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    #region Void Exit
    public void ExitToMenu()
    {
        // The music fades over one second while the menu scene, build index 0, loads.
        FindObjectOfType<SongMaster>().FadeOut();
        FindObjectOfType<LevelTransition>().Load(0);
    }

    public void Exit()
    {
        Application.Quit();
    }
    #endregion
}
