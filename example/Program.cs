// The game's part of the start, and no more: BepInEx loads the plug-in from mod/, the game runs its
// mod init, then a story game as the slugcat of mod/slugbase/messiah.json, on a fresh save (cycle 0)
// in room SH_A05, runs its frames until the intro has played out or the game was asked to quit. The
// plug-in's log and what the HUD shows print as they happen, with what appears in the room.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BepInEx.Bootstrap;
using Newtonsoft.Json.Linq;

string mod = FindModFolder(AppContext.BaseDirectory) ?? FindModFolder(Directory.GetCurrentDirectory());
string work = Path.Combine(Path.GetTempPath(), "the-messiah-game");
Directory.CreateDirectory(Path.Combine(work, "RainWorld_Data"));
Directory.SetCurrentDirectory(work);
Console.WriteLine("Game folder: " + work);

ModManager.SetActiveMods(mod);
Chainloader.LoadPlugins(Path.Combine(mod, "plugins", "TheMessiah.dll"));
var rainWorld = new RainWorld();
rainWorld.OnModsInit();

string slugcat = (string)JObject.Parse(File.ReadAllText(Path.Combine(mod, "slugbase", "messiah.json")))["id"];
// The stand-in has no terrain to stop the bulb; this seed nudges it upward, not out of the level.
UnityEngine.Random.InitState(2);
var game = new RainWorldGame(new ProcessManager(rainWorld), new SlugcatStats.Name(slugcat), 0);
Room room = game.Start("SH_A05");
Console.WriteLine($"Story game as {slugcat}, cycle 0, in {room.abstractRoom.name}");

var seen = new HashSet<UpdatableAndDeletable>(room.updateList);
int frame, stun = 0;
for (frame = 0; frame < 2000 && !UnityEngine.Application.quitRequested; frame++)
{
    game.Update();
    Player player = game.FirstRealizedPlayer;
    if (player.stun > stun)
        Console.WriteLine($"frame {frame}: player dropped at {player.mainBodyChunk.pos}, stunned for {player.stun} frames");
    stun = player.stun;
    foreach (var obj in room.updateList.Where(o => seen.Add(o) && !(o is Spark)))
        Console.WriteLine($"frame {frame}: {obj.GetType().Name} appears" + (obj is PhysicalObject p ? " at " + p.firstChunk.pos : ""));
    if (frame > 450 && !room.updateList.Any(o => o.GetType().Name == "LightBulbTutorial") && game.cameras[0].hud.textPrompt.messages.Count == 0)
        break;
}
Console.WriteLine(UnityEngine.Application.quitRequested ? $"The game quit at frame {frame}." : $"The intro played out by frame {frame}.");

static string FindModFolder(string from)
{
    for (var dir = new DirectoryInfo(from); dir != null; dir = dir.Parent)
        if (File.Exists(Path.Combine(dir.FullName, "mod", "modinfo.json")))
            return Path.Combine(dir.FullName, "mod");
    return null;
}
