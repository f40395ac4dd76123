// The host: it builds the scenes from the game's classes, set up as in the editor, and runs frames on typed input.
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        Start();
        Console.WriteLine(Status());
        // The loop ends once a button has called Application.Quit, which only sets QuitCalled, or
        // when input runs out; any line still unread then stays unread.
        for (string line; !Application.QuitCalled && (line = Console.ReadLine()) != null;)
        {
            Console.WriteLine(Run(line));
        }
    }

    // Registers the scenes, loads the menu and runs its first frame.
    public static void Start()
    {
        // Float parsing in Run and the F2 numbers in Status then use a dot whatever the machine's
        // locale, so "wait 0.96" parses and statuses read like "0.25".
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Reset drops every object, kept ones too, and clears the sceneLoaded handlers and the
        // quit flag, so Start can be called again in one process, as the tests do.
        Engine.Reset();
        // Build index 0 is the menu and 1 to 21 are levels, the same range Run allows for
        // LoadLevel.
        foreach (var i in Enumerable.Range(0, 22))
        {
            SceneManager.Scenes[i] = i == 0 ? Menu : Level;
        }
        // LoadScene builds the scene at once; the frame after it runs each new behaviour's Start
        // and then its first Update.
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    // Blank clips of a few seconds stand in for the music.
    static AudioClip[] Clips(string name, int count, int seconds) => Enumerable.Range(1, count).Select(i => AudioClip.Create(name + " " + i, seconds * 1000, 1, 1000, false)).ToArray();

    static void Shared()
    {
        // ScreenToWorldPoint adds the camera's position, so a point taken from the cursor comes
        // back with z -10 unless the caller clears it.
        new GameObject("Camera", typeof(Camera), typeof(SetColour)).transform.position = new Vector3(0, 0, -10);
        new GameObject("LevelTransition", typeof(LevelTransition));
    }

    static void Menu()
    {
        Shared();
        // The panel objects are named after the keys of Buttons, so whether GameObject.Find sees
        // them active decides which buttons Run accepts.
        var menu = new GameObject("MainMenu", typeof(MainMenu)).GetComponent<MainMenu>();
        menu.Menu = new GameObject("Menu");
        menu.LevelSelect = new GameObject("LevelSelect");
        var music = new GameObject("SongMaster", typeof(AudioSource), typeof(SongMaster)).GetComponent<SongMaster>();
        // Six 4-second parts and six 2-second transitions: Clips asks for seconds * 1000 samples
        // at 1000 Hz, so a part lasts 4000 / 1000 = 4 seconds.
        music.GetComponent<AudioSource>().loop = true;
        music.Parts = Clips("Part", 6, 4);
        music.Transitions = Clips("Transition", 6, 2);
    }

    static void Level()
    {
        Shared();
        new GameObject("Tilemap", typeof(TilemapCollider2D), typeof(TilemapRenderer), typeof(SetColour));
        // The Player tag keeps the player's own body out of the bullet list in Status.
        var player = new GameObject("Player", typeof(SpriteRenderer), typeof(LineRenderer), typeof(Rigidbody2D), typeof(Hook), typeof(Shoot), typeof(SetColour)) { tag = "Player" };
        var weapon = new GameObject("Weapon", typeof(SpriteRenderer), typeof(Animator), typeof(Weapon));
        var shoulder = new GameObject("Shoulder");
        weapon.transform.parent = player.transform;
        shoulder.transform.parent = player.transform;
        // Positions here are plain world values, so the shoulder is set half a unit above the
        // player, which stands at the origin.
        shoulder.transform.position = new Vector3(0, 0.5f, 0);
        var arm = weapon.GetComponent<Weapon>();
        arm.shoulder = shoulder.transform;
        arm.armLength = 0.8f;
        var shoot = player.GetComponent<Shoot>();
        shoot.Bullet = new GameObject("Bullet", typeof(Rigidbody2D));
        // The bullet template is inactive, so FindObjectsOfType skips it and only fired copies
        // count as bullets.
        shoot.Bullet.SetActive(false);
        shoot.Velocity = 1000;
        shoot.ShootInterval = 0.5f;
        shoot.Slider = new GameObject("Cooldown", typeof(Slider)).GetComponent<Slider>();
        new GameObject("Canvas", typeof(Image), typeof(SetColour), typeof(PauseMenu)).GetComponent<PauseMenu>().Menu = new GameObject("Pause");
        new GameObject("SetLevel", typeof(SetLevel));
    }

    // Each panel's buttons: a click calls the method of that name on the panel's menu, as a Unity Button does.
    static readonly Dictionary<string, string[]> Buttons = new()
    {
        ["Menu"] = ["Play", "SelectLevel", "Exit"],
        ["LevelSelect"] = ["LoadLevel", "Back"],
        ["Pause"] = ["Resume", "ResetLevel", "ExitToMenu", "Exit"],
    };

    // Runs one typed command and returns the status line, or why nothing ran.
    public static string Run(string line)
    {
        // Appending " 0 0" makes sure word[1] and word[2] exist; a missing or unparsable number
        // stays 0.
        var word = (line + " 0 0").Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float.TryParse(word[1], out var x);
        float.TryParse(word[2], out var y);
        switch (word[0])
        {
            // A key or button holds for one frame only, since Frame clears both after the scripts
            // run.
            case "Escape" or "F12": Input.Key = Enum.Parse<KeyCode>(word[0]); break;
            case "shoot" or "hook":
                Input.Button = word[0] == "hook" ? 1 : 0;
                Input.mousePosition = new Vector3(x, y, 0);
                break;
            // This waits round(x / 0.02) frames in all, the last being the frame that every
            // command ends with: "wait 1" runs 49 frames here plus 1, and "wait 0.02" runs none
            // here plus 1.
            case "wait": for (int i = 1; i < Math.Round(x / Time.deltaTime); i++) Engine.Frame(); break;
            default:
                // Picks the first panel, in Buttons order, that is active and has a button of this
                // name.
                var panel = Buttons.Keys.FirstOrDefault(p => GameObject.Find(p) != null && Buttons[p].Contains(word[0]));
                // Since && binds tighter than ||, the 1 to 21 range check applies only to
                // LoadLevel.
                if (panel == null || word[0] == "LoadLevel" && x is < 1 or > 21)
                {
                    return (Buttons.Values.Any(b => b.Contains(word[0])) ? "no such button shows: " : "not a command: ") + line;
                }
                // Pause buttons go to the PauseMenu and the rest to the MainMenu; the method is
                // looked up by the button's name.
                MonoBehaviour menu = panel == "Pause" ? Object.FindObjectOfType<PauseMenu>() : Object.FindObjectOfType<MainMenu>();
                // Only LoadLevel gets an argument: x cut to an int, so "LoadLevel 5.7" loads 5.
                menu.GetType().GetMethod(word[0]).Invoke(menu, word[0] == "LoadLevel" ? [(int)x] : null);
                break;
        }
        // Every command, including a refused click, ends with one frame in which the input set
        // above is read.
        Engine.Frame();
        return Status();
    }

    /// <summary>
    /// Builds the line the tests match: the scene index, the active panels, the saved Level and
    /// Scheme, and the music source; the player, weapon, bullet and background parts are added only
    /// when a Hook exists, as it does in a level.
    /// </summary>
    public static string Status()
    {
        var music = Object.FindObjectOfType<SongMaster>().GetComponent<AudioSource>();
        var status = $"scene {SceneManager.GetActiveScene().buildIndex}, showing [{string.Join(" ", Buttons.Keys.Where(p => GameObject.Find(p) != null))}] | Level {PlayerPrefs.GetInt("Level")},"
            + $" Scheme {PlayerPrefs.GetString("Scheme")} | music {music.clip?.name}, playing {music.isPlaying}, volume {music.volume:F2}";
        var hook = Object.FindObjectOfType<Hook>();
        var weapon = Object.FindObjectOfType<Weapon>();
        // Bullets are the active bodies on objects not tagged Player, and the last one is the
        // newest because objects keep their creation order.
        var bullets = Object.FindObjectsOfType<Rigidbody2D>().Where(b => !b.gameObject.CompareTag("Player")).Select(b => b.velocity).ToArray();
        return hook == null ? status : status + $" | velocity {hook.GetComponent<Rigidbody2D>().velocity}, grapple {hook.GrapplePoint}, rope {hook.GetComponent<LineRenderer>().enabled}"
            + $" | weapon {weapon.transform.position}, flipY {weapon.GetComponent<SpriteRenderer>().flipY} | cooldown {hook.GetComponent<Shoot>().Slider.value:F2}"
            + $" | bullets {bullets.Length}, last {bullets.LastOrDefault()} | background {Camera.main.backgroundColor}";
    }
}
