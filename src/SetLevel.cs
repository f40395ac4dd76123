/*
 * Stores the current build index as "Level" only if it is higher: with 3 stored, scene 5 stores 5,
 * and scene 2 keeps 5.
 */
using UnityEngine;

public class SetLevel : MonoBehaviour
{
    void Start()
    {
        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex > PlayerPrefs.GetInt("Level"))
        {
            PlayerPrefs.SetInt("Level", UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        }
    }
}
