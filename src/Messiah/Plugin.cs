/*
 * The BepInEx entry point. OnEnable registers the bulb with Fisobs, stores the logger and chains
 * LoadResources onto mod init. LoadResources picks a new checksum and writes a default data file
 * if none exists. It then loads atlases, installs the sprite and player hooks and enum values, and
 * finally registers the NikoOptions interface.
 */
using BepInEx;
using System.Security;
using System.Security.Permissions;
using System.Reflection.Emit;
using System.Security.Cryptography;
using BepInEx.Logging;
using System.IO;
using On;
using UnityEngine;
using System.Linq;
using System;
using The_Messiah.NikoHooks;
using MoreSlugcats;

namespace Messiah
{
    [BepInPlugin(MOD_ID, "The Messiah", "0.4.0")]
    class Plugin : BaseUnityPlugin
    {
        private const string MOD_ID = "examplemaker.the-messiah";

        internal static new ManualLogSource Log;

        public static int currentnikochecksum;
        public static bool LightBulbTutorial;

        #region Fisobs

        public void OnEnable()
        {
            On.RainWorld.OnModsInit += Extras.WrapInit(LoadResources);
            Fisobs.Core.Content.Register(new LightbulbFisobs());
            // Stored statically so Lightbulb, NikoSprite and the other classes can log through
            // Plugin.Log.
            Log = Logger;
        }

        #endregion

        private void LoadResources(RainWorld rainWorld)
        {
            // Unity's integer Range excludes its upper bound, so the value is always nine digits,
            // from 100000000 to 999999998. A new value is chosen on each init, and SaveNikoFile
            // writes it as the checksum.
            currentnikochecksum = UnityEngine.Random.Range(100000000, 999999999);
            if (!File.Exists(String.Concat("RainWorld_Data", Path.DirectorySeparatorChar.ToString(), "Character_messiah.data")))
                NikoDataSaveFile.SaveNikoFile();

            // Errors from sprite loading, hooks or enums are logged and swallowed, so the options
            // interface below is still registered.
            try
            {
                LoadSprites.InitSprites();
                NikoSprite.Hook();
                NikoPlayer.Hook();

                The_Messiah.NikoEnums.InitVaules();
                // The extra intro name is added only when that other mod is active.
                if (MachineConnector.IsThisModActive("examplemaker.grapejuice"))
                    Grapejuice.Features.AddIntroRollName(The_Messiah.NikoEnums.Messiah);

            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }

            MachineConnector.SetRegisteredOI(MOD_ID, new NikoOptions());
        }
    }
}
