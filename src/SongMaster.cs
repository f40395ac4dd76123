/*
 * Keeps one music player across scenes and picks a looping track for each range of build indices.
 * When the track changes while one is playing, SceneLoaded stops the looping and sets a queue
 * flag. Update then plays Transitions[currentlyPlaying] once the current clip ends, and after that
 * loops Parts[nextPart]. F12 also saves screenshots.
 */
using System.Collections;
using UnityEngine;
using System;
using System.IO;
public class SongMaster : MonoBehaviour
{
    #region Init
    public AudioClip[] Parts;
    public AudioClip[] Transitions;
    int currentlyPlaying = 0;
    int nextPart;
    bool queue;
    bool transition;

    AudioSource audioSource;
    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        DontDestroyOnLoad(gameObject);
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += SceneLoaded;
    }
    #endregion
    void SceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode loadMode)
    {
        // Destroy copy
        if(FindObjectsOfType<SongMaster>().Length > 1)
        {
            // With more than one SongMaster present, the instance receiving this event destroys
            // itself and unsubscribes, so it stops reacting to later loads.
            DestroyImmediate(gameObject);
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= SceneLoaded;
            return;
        }
        audioSource = GetComponent<AudioSource>();
        #region Assign properties

        # region Normal
        int ID = scene.buildIndex;

        // Build indices 0-3 select Parts[0], 4-6 Parts[1], and so on. Indices 19-21 clamp to
        // Parts[5], and higher indices change nothing.
        for (int i = 3; i <= 21; i += 3)
        {
            if (ID <= i)
            {
                // Clamping i keeps i / 3 - 1 at 5; the break below still ends the loop even though
                // i was changed.
                if(i > 18)
                {
                    i = 18;
                }
                if (audioSource.clip != Parts[i / 3 - 1])
                {
                    // While a transition clip is assigned, the scene change is ignored and the
                    // earlier target part is kept.
                    foreach(AudioClip clip in Transitions)
                    {
                        if(audioSource.clip == clip)
                        {
                            return;
                        }
                    }
                    if (audioSource.isPlaying == true)
                    {
                        // Queue transition
                        audioSource.loop = false;
                        queue = true;
                        nextPart = i / 3 - 1;
                    }
                    else
                    {
                        currentlyPlaying = i / 3 - 1;
                        audioSource.clip = Parts[i / 3 - 1];
                        audioSource.Play();
                        StartCoroutine(E_FadeInAudio(5f));
                    }
                }
                break;
            }
        }
        # endregion
        #endregion
    }
    public void FadeOut()
    {
        StartCoroutine(E_FadeOutAudio(1f));
    }

    #region Fade
    
    IEnumerator E_FadeInAudio(float FadeTime)
    {
        // Volume climbs by startVolume×deltaTime/FadeTime per frame, so a start volume of 1 with
        // FadeTime 5 reaches full volume in about five seconds; a start volume of 0 ends the fade
        // at once.
        float startVolume = audioSource.volume;
        audioSource.volume = 0f;
        while (audioSource.volume < startVolume)
        {
            audioSource.volume += startVolume * Time.deltaTime / FadeTime;
            yield return null;
        }
    }
    #endregion
    IEnumerator E_FadeOutAudio(float FadeTime)
    {
        float startVolume = audioSource.volume;
        while (audioSource.volume > 0)
        {
            audioSource.volume -= startVolume * Time.deltaTime / FadeTime;
            yield return null;
        }
    }
    public string directory = "/Screenshots/";
    void Update()
    {
        #region Screenshot
        if (Input.GetKeyDown(KeyCode.F12))
        {
            Debug.Log("Hey");
            var path = Application.persistentDataPath + directory;

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            string time = DateTime.Now.ToString();

            // The local time string has each slash, space and colon replaced so it can be part of
            // a file name.
            time = time.Replace("/", "-");
            time = time.Replace(" ", "_");
            time = time.Replace(":", "-");
            ScreenCapture.CaptureScreenshot(path + "SS_" + time + ".png");
        }
        #endregion

        #region Queue
        // The two flags run in turn: first the transition plays once, then the next part loops.
        if (queue == true)
        {
            if (audioSource.isPlaying == false)
            {
                // The transition is chosen by the part being left, not the one being entered.
                audioSource.clip = Transitions[currentlyPlaying];
                audioSource.Play();
                queue = false;
                transition = true;
            }
        }
        #endregion

        #region Transition
        else if (transition == true)
        {
            if (audioSource.isPlaying == false)
            {
                transition = false;
                audioSource.loop = true;
                audioSource.clip = Parts[nextPart];
                currentlyPlaying = nextPart;
                audioSource.Play();
            }
        }
        #endregion
    }
}
