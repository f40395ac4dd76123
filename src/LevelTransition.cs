using System.Collections;
using UnityEngine;

public class LevelTransition : MonoBehaviour
{
    public void Load(int level)
    {
        StartCoroutine(LoadAfterFade(level));
    }

    // The scene loads one second after the call, while the music fades.
    IEnumerator LoadAfterFade(int level)
    {
        yield return new WaitForSeconds(1f);
        UnityEngine.SceneManagement.SceneManager.LoadScene(level);
    }
}
