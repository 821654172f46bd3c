/*
 * Loads the five sprite atlases under sluggerSprites into Futile's atlas manager.
 * Plugin.LoadResources calls this before it installs the sprite hooks.
 */
using BepInEx.Logging;
using On;
using UnityEngine;

namespace Messiah
{
    public class LoadSprites
    {
        public static void InitSprites()
        {
            Futile.atlasManager.LoadAtlas("sluggerSprites/niko_hat");
            Futile.atlasManager.LoadAtlas("sluggerSprites/niko_scarf");
            Futile.atlasManager.LoadAtlas("sluggerSprites/niko_wiskers");

            Futile.atlasManager.LoadAtlas("sluggerSprites/Lightbulb");
            Futile.atlasManager.LoadAtlas("sluggerSprites/ScarfTail");
        }
    }
}
