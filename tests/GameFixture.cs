/*
 * Builds one game environment per test run for every test in the "Game" collection. It creates a
 * temporary game folder and makes it the current directory, activates the repository's mod folder
 * and a minimal intro-roll mod, loads the plug-in assembly, collects the plug-in's log into Log,
 * and runs OnModsInit. Tests then create games with Game, step them with Frames, and set the
 * plug-in's configuration with Options. These option values are static and the fixture is shared,
 * so each test sets the options it relies on. Dispose deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BepInEx.Bootstrap;
using Messiah;
using The_Messiah.NikoHooks;
using Xunit;

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture> { }

/// <summary>
/// Once per run, as the game does it: a game folder with RainWorld_Data/, the repository's mod/ and
/// the intro-roll mod active, the plug-in loaded by the Chainloader, then the game's OnModsInit.
/// </summary>
public class GameFixture : IDisposable
{
    public readonly RainWorld RainWorld = new RainWorld();
    public readonly List<string> Log = new List<string>();
    readonly string work;

    public GameFixture()
    {
        // The GUID suffix gives each run its own folder under the temp path.
        work = Path.Combine(Path.GetTempPath(), "the-messiah-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(work, "RainWorld_Data"));
        Directory.CreateDirectory(Path.Combine(work, "grapejuice"));
        // The id written here is the one that marks the intro-roll mod as active.
        File.WriteAllText(Path.Combine(work, "grapejuice", "modinfo.json"), "{\"id\": \"examplemaker.grapejuice\", \"name\": \"Grapejuice\"}");
        // Relative paths from here on, such as RainWorld_Data/oneshotdeath.oneshot, resolve inside
        // this temporary folder.
        Directory.SetCurrentDirectory(work);

        ModManager.SetActiveMods(Path.Combine(RepositoryRoot(), "mod"), Path.Combine(work, "grapejuice"));
        Chainloader.LoadPlugins(typeof(NikoDataSaveFile).Assembly);
        // The handler is attached after the plug-in loads but before OnModsInit, so only messages
        // from OnModsInit onward are collected. An event with null Data adds a null entry.
        Plugin.Log.LogEvent += (sender, e) => Log.Add(e.Data?.ToString());
        RainWorld.OnModsInit();
    }

    public void Dispose() => Directory.Delete(work, true);

    static string RepositoryRoot()
    {
        // Walks up from the test binaries until a folder contains mod/modinfo.json. If none does,
        // Parent becomes null at the root and the next check throws.
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "mod", "modinfo.json")))
            dir = dir.Parent;
        return dir.FullName;
    }

    public static SlugcatStats.Name Messiah => new SlugcatStats.Name("messiah");

    /// <summary>A story game as the slugcat (the messiah by default), its player in the room.</summary>
    public RainWorldGame Game(string room, SlugcatStats.Name slugcat = null, int cycle = 1, Action<AbstractRoom> setup = null)
    {
        // A null slugcat means the messiah. Setup runs on the named abstract room before Start, so
        // a test can add entities before the room is entered.
        var game = new RainWorldGame(new ProcessManager(RainWorld), slugcat ?? Messiah, cycle);
        setup?.Invoke(game.world.GetAbstractRoom(room));
        game.Start(room);
        return game;
    }

    public static void Frames(RainWorldGame game, int count)
    {
        for (int i = 0; i < count; i++)
            game.Update();
    }

    /// <summary>
    /// Every call sets all four options, so naming one resets the rest to these defaults. For
    /// example, Options(lightbulbDifficulty: true) also makes TrueOneshotDeath true, Oneshot false
    /// and NightMode true.
    /// </summary>
    public static void Options(bool trueOneshotDeath = true, bool oneshot = false, bool nightMode = true, bool lightbulbDifficulty = false)
    {
        NikoOptions.TrueOneshotDeath.Value = trueOneshotDeath;
        NikoOptions.Oneshot.Value = oneshot;
        NikoOptions.NightMode.Value = nightMode;
        NikoOptions.LightbulbDiff.Value = lightbulbDifficulty;
    }
}
