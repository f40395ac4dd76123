/*
 * Drives the game through Program.Run as typed commands and matches the status line with regular
 * expressions, with a few direct looks at components and saved files. The constructor gives each
 * test its own empty save folder and a fresh start in the menu, so PlayerPrefs values never carry
 * over between tests. The timings rest on the fixed 0.02-second frame: one second is 50 frames,
 * and a scene load after a fade lands on the 50th frame after the click.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Each test starts the game as the example does, with a new save folder.
public class GameTests
{
    public GameTests()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Program.Start();
    }

    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    /// <summary>
    /// Only the last command's status is returned, though the earlier commands still run.
    /// </summary>
    static string Run(string lines) => lines.Split('|').Aggregate("", (_, line) => Program.Run(line));

    // Runs each group of commands (split by |) and matches the status line with the pattern after it.
    static void Expect(params string[] steps)
    {
        for (int i = 0; i < steps.Length; i += 2)
        {
            Assert.Matches(steps[i + 1], Run(steps[i]));
        }
    }

    [Fact]
    public void FirstLaunch()
    {
        // With no save, the menu is expected to show Level 1, and after a saved 7 and a restart,
        // to keep the 7.
        Assert.StartsWith("scene 0, showing [Menu] | Level 1,", Program.Status());
        PlayerPrefs.SetInt("Level", 7);
        Program.Start();
        Assert.Contains("Level 7,", Program.Status());
    }

    [Fact]
    public void PlayLoadsTheSavedLevel()
    {
        PlayerPrefs.SetInt("Level", 4);
        Expect("Play", "^scene 4,");
    }

    [Fact]
    public void SavedLevelOnlyRises() => Expect(
        "SelectLevel|LoadLevel 5|wait 1", "Level 5,",
        "Escape|ExitToMenu|wait 1.02|SelectLevel|LoadLevel 2|wait 1.02", @"^scene 2, showing \[] \| Level 5,");

    [Fact]
    public void LevelSelect() => Expect("SelectLevel", @"\[LevelSelect]", "Back", @"\[Menu]", "SelectLevel|LoadLevel 6|wait 0.96", "^scene 0,", "wait 0.02", "^scene 6,");

    [Fact]
    public void GraySchemeIsSavedAndApplied()
    {
        Expect("Play", @"Scheme Gray .* background RGBA\(0.25, 0.25, 0.25, 1.00\)");
        var gray = new Color(0.75f, 0.75f, 0.75f, 1);
        Assert.Equal((gray, gray), (Find<LineRenderer>().startColor, Find<LineRenderer>().endColor));
        Assert.All(new[] { Find<TilemapRenderer>().material, Find<Image>().material, Find<SpriteRenderer>().material }, m => Assert.Equal("Gray", m?.name));
    }

    [Fact]
    public void Shooting()
    {
        // A click at (600, 300) lands 200 pixels right of the screen centre; the player's velocity
        // comes out as minus half the bullet's, and the cooldown slider restarts at 0.
        Expect("Play|shoot 600 300", @"velocity \(-9.98, -0.60\).* cooldown 0.00 \| bullets 1, last \(19.96, 1.20\)");
        Assert.Equal("Shoot", Find<Animator>().trigger);
        // A second shot straight away falls within the 0.5-second interval and is refused, while
        // after a second's wait a new shot fires.
        Expect("shoot 600 300", "bullets 1,", "wait 1", "cooldown 0.89 .* 1,", "shoot 600 300", "bullets 2,");
    }

    [Fact]
    public void GrapplingHook() => Expect(
        "Play|hook 200 450", @"velocity \(-0.48, 0.36\), grapple \(-3.33, 2.50, 0.00\), rope True",
        "hook 200 450|wait 0.1", @"velocity \(-0.48, 0.36\), grapple [^|]* False");

    [Fact]
    public void WeaponFollowsTheGrapplePoint() => Expect(
        "Play|hook 700 500|wait 0.1", @"weapon \(0.70, 0.89, 0.00\), flipY False",
        "hook 100 500|hook 100 500|wait 0.1", @"weapon \(-0.70, 0.89, 0.00\), flipY True");

    [Fact]
    public void PauseStopsShootingAndHooking() => Expect(
        "Play|Escape", @"\[Pause]", "shoot 600 300|hook 200 450", "rope False.* bullets 0",
        "Escape|shoot 600 300", @"\[] .* bullets 1", "Escape|Resume|hook 200 450", "rope True", "shoot 600 300", "bullets 2");

    [Fact]
    public void ResetLevel() => Expect("Play|shoot 600 300|Escape|ResetLevel|wait 0.96", @"^scene 1, showing \[Pause]", "wait 0.04", @"^scene 1, showing \[] .* bullets 0");

    [Fact]
    public void ExitToMenu()
    {
        // After 5 seconds of play the fade has brought the volume to 0 just before the menu loads,
        // and the menu then has a fresh SongMaster with no clip until Play.
        Expect("Play|wait 5|Escape|ExitToMenu|wait 0.96", "^scene 1, .* volume 0.00");
        var old = Find<SongMaster>();
        Expect("wait 0.04", @"^scene 0, showing \[Menu] .* music , playing False");
        Assert.NotSame(old, Assert.Single(Object.FindObjectsOfType<SongMaster>()));
        Expect("Play", "music Part 1, playing True");
    }

    [Fact]
    public void MusicFadesInAndQueuesTheTransition()
    {
        Expect("SelectLevel|LoadLevel 3|wait 1", "music Part 1, playing True, volume 0.01");
        Find<LevelTransition>().Load(10);
        // After a load, Part 1 is expected to keep playing until Transition 1 takes over, and once
        // a transition ends, Part 4 starts for level 11.
        Expect("wait 1.02", "^scene 10, .* music Part 1, playing True", "wait 3", "music Transition 1, playing True");
        Find<LevelTransition>().Load(11);
        Expect("wait 1.02", "^scene 11, .* music Transition 1,", "wait 1", "music Part 4, playing True");
        Assert.True(Find<AudioSource>().loop);
    }

    [Fact]
    public void LevelsMapToParts()
    {
        // Level 6 plays Part 2 and level 21 plays Part 6; the second Start resets the engine but
        // keeps the same save folder.
        Expect("SelectLevel|LoadLevel 6|wait 1", "music Part 2,");
        Program.Start();
        Expect("SelectLevel|LoadLevel 21|wait 1", "music Part 6,");
    }

    [Fact]
    public void F12WritesAScreenshot()
    {
        Run("F12");
        Assert.Matches(@"SS_[\d_-]+\.png$", Assert.Single(Directory.GetFiles(Application.persistentDataPath + "/Screenshots")));
    }

    [Fact]
    public void ExitQuits()
    {
        // Exit on the menu stops Main before SelectLevel is read, and Exit from the pause panel
        // stops it before the last Escape.
        Console.SetIn(new StringReader("Exit\nSelectLevel\n"));
        Program.Main();
        Assert.Contains("showing [Menu]", Program.Status());
        Console.SetIn(new StringReader("Play\nEscape\nExit\nEscape\n"));
        Program.Main();
        Assert.Contains("showing [Pause]", Program.Status());
    }
}
