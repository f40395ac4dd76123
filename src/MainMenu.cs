/*
 * Drives the title screen. It swaps between the main panel and the level-select panel, and starts
 * play at the level stored in PlayerPrefs, setting that level to 1 on first run.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public GameObject Menu;
    public GameObject LevelSelect;
    void Start()
    {
        LevelSelect.SetActive(false);
        Menu.SetActive(true);
        if (!PlayerPrefs.HasKey("Level"))
        {
            PlayerPrefs.SetInt("Level", 1);
        }
    }

    public void Play()
    {
        // Loads the stored build index directly, without going through LevelTransition.
        UnityEngine.SceneManagement.SceneManager.LoadScene(PlayerPrefs.GetInt("Level"));
    }

    #region Void Level Select
    public void LoadLevel(int level)
    {
        FindObjectOfType<LevelTransition>().Load(level);
    }
    public void SelectLevel()
    {
        LevelSelect.SetActive(true);
        Menu.SetActive(false);
    }
    public void Back()
    {
        LevelSelect.SetActive(false);
        Menu.SetActive(true);
    }
    #endregion

    public void Exit()
    {
        Application.Quit();
    }
}
