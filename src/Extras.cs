/*
 * Builds an OnModsInit hook that runs the game's own init, then the given loader once, logging
 * exceptions instead of rethrowing.
 */
using System;
using BepInEx;
using On;
using RWCustom;
using UnityEngine;
using The_Messiah.NikoHooks;
using The_Messiah;
using System.Security.Permissions;
using System.Security;



internal static class Extras
{
    private static bool _initialized;
    public static On.RainWorld.hook_OnModsInit WrapInit(Action<RainWorld> loadResources)
    {
        return delegate (On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            orig(self);

            try
            {
                if (!_initialized)
                {
                    // Set before loading, so a loader that throws is not retried on a later init.
                    _initialized = true;
                    loadResources(self);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        };
    }
}
