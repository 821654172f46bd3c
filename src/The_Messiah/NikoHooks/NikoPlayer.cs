/*
 * Changes how the Messiah slugcat plays and how its story world looks. Hook registers handlers on
 * player, room, camera, sky, shelter and oracle-conversation methods, then starts the dialog
 * hooks. A rain roll kept in static fields links three of these handlers: Room_Loaded rolls it and
 * adds rain effects, Room_Update copies it into each room's cloud amount, and closing a shelter
 * that holds a Lightbulb resets it to zero so the next load rolls again. With the NightMode option
 * on, Room_Update pins the cycle's day-night counter at full night every frame, and the camera and
 * sky handlers then apply night palettes, darkness and sky colors.
 */
using System;
using System.Linq;
using UnityEngine;

using MoreSlugcats;

using Messiah;
using The_Messiah.NikoHooks.Dialog;
using The_Messiah.NikoRoomScripts;

using static Messiah.Plugin;

namespace The_Messiah.NikoHooks
{
    public class NikoPlayer
    {
        /// <summary>
        /// Overwritten by Player_NkoCheck for Messiah players and by Room_Loaded with the story
        /// save slot.
        /// </summary>
        private static SlugcatStats.Name slugcatName = SlugcatStats.Name.White;
        /// <summary>
        /// Rain roll in [0,1]. Zero means no roll yet: Room_Loaded rolls a new value, again in each
        /// new game, and the shelter close with a light bulb resets it to zero.
        /// </summary>
        private static float RainyDay = 0f;
        /// <summary>
        /// Records the game that the current roll belongs to. When Room_Loaded sees a different
        /// RainWorldGame, it rolls again even if RainyDay is not zero.
        /// </summary>
        private static RainWorldGame rainyGame;
        /// <summary>
        /// A roll above this value adds rain to rainy rooms. For example, 0.8 gives light rain, and
        /// 0.97 (at or above 0.96) gives heavy rain.
        /// </summary>
        private static readonly float cloudynessNeeded = 0.75f;
        /// <summary>
        /// Each effect is one instance reused in every room it is added to, so changing its amount
        /// would show in all those rooms at once.
        /// </summary>
        private static readonly RoomSettings.RoomEffect lightrainy = new(RoomSettings.RoomEffect.Type.LightRain, 0.775f, false);
        private static readonly RoomSettings.RoomEffect pouringrainy = new(RoomSettings.RoomEffect.Type.HeavyRain, 0.06f, false);

        /// <summary>
        /// Call this once. Each call attaches every handler again, so, for example, spear damage
        /// would be scaled by 1.425 twice.
        /// </summary>
        public static void Hook()
        {

            //// < GENERAL > ////
            On.Player.ctor += Player_NkoCheck;
            On.Player.ThrowObject += Player_ThrowObject;
            On.Player.CanEatMeat += Player_NikoIsTooGoodForSuchActs;
            On.Player.ThrownSpear += Player_NikoIsDogShitAtFightinglol;

            On.Room.Loaded += Room_Loaded;
            On.RoomSpecificScript.AddRoomSpecificScript += RoomSpecificScript_AddRoomSpecificScript;

            On.SLOracleBehaviorHasMark.MoonConversation.AddEvents += MoonConversation_AddEvents;
            On.SSOracleBehavior.PebblesConversation.AddEvents += PebblesConversation_AddEvents;

            On.ShelterDoor.Close += ShelterDoor_Close;

            //// < ROOM LIGHTING STUFF > ////
            On.Room.Update += Room_Update;
            On.RoomCamera.Update += RoomCamera_Update;
            On.RoomCamera.UpdateDayNightPalette += RoomCam_UpdateDayNightPalette;
            On.AboveCloudsView.Update += NightSky_ACV;
            On.RoofTopView.Update += NightSky_RTV;

            NikoDialogScripts.Init();

        }

        private static void Player_NikoIsDogShitAtFightinglol(On.Player.orig_ThrownSpear orig, Player self, Spear spear)
        {
            // Runs after the vanilla throw, so it adjusts the spear that has already been
            // launched.
            orig.Invoke(self, spear);
            if (self.slugcatStats.name.value == NikoEnums.Messiah)
            {
                float minrangeplusminus_pi = 2.75f;  //how wide the range can be in an 180 degree arc
                float rangemult = 6.5f;  //how drastic the range is

                // A damage bonus of 1.0 becomes 1.425.
                spear.spearDamageBonus *= 1.425f;

                //randomized yeet arc range
                spear.firstChunk.vel.y = UnityEngine.Random.Range(-minrangeplusminus_pi, minrangeplusminus_pi) * rangemult;
            }
        }

        private static bool Player_NikoIsTooGoodForSuchActs(On.Player.orig_CanEatMeat orig, Player self, Creature crit)
        {
            // Returns false before orig is called, so the vanilla rule is never consulted for
            // Messiah; other slugcats keep it.
            if (self.slugcatStats.name.value == NikoEnums.Messiah) return false;
            return orig(self, crit);
        }

        #region RoomVisual_Stuff
        private static void NightSky_RTV(On.RoofTopView.orig_Update orig, RoofTopView self, bool eu)
        {
            orig(self, eu);
            if (self.room.game.IsStorySession && self.room.game.GetStorySession.saveStateNumber.value == NikoEnums.Messiah && NikoOptions.NightMode.Value)
            {
                // The counter feeds three ramps: time runs day to dusk over 1320 ticks, time2 runs
                // dusk to night over the next 1320, and time3 blends the multiply color over 1650.
                // With Room_Update pinning the counter at 3750, time is about 2.84, time2 about
                // 1.84 and time3 about 1.47, so the sky lands on nightColor and nightColorB.
                float timetonight = 1320f;
                float time = self.room.world.rainCycle.dayNightCounter / timetonight; //0 - daylight, 1 - dusk fully
                float time2 = (self.room.world.rainCycle.dayNightCounter - timetonight) / timetonight; //0 - dusk, 1 - night fully
                float time3 = (self.room.world.rainCycle.dayNightCounter - timetonight) / (timetonight * 1.25f);
                Color dayColor = new(0.16078432f, 0.23137255f, 0.31764707f);
                Color duskColor = new(0.0627451f, 0.38431373f, 0.3019608f);
                Color nightColor = new(0.04882353f, 0.0527451f, 0.06843138f);
                Color dayColorB = new(0.75686276f, 0.46666667f, 0.45882353f);
                Color nightColorB = new(0.078431375f, 0.14117648f, 0.21176471f);
                if (ModManager.MSC && self.room.game.IsStorySession && self.room.game.GetStorySession.saveStateNumber == MoreSlugcatsEnums.SlugcatStatsName.Rivulet)
                {
                    duskColor = new(0.78039217f, 0.41568628f, 0.39607844f);
                    dayColorB = new(1f, 0.79f, 0.47f);
                }
                // Null means the shader value is left alone. At a counter of 0, no branch assigns
                // a color, so nothing is written.
                Color? realcolor = null;
                Color? realcolor2 = null;
                if (time > 0f && time < 1f)
                {
                    self.daySky.alpha = 1f - time;
                    realcolor = Color.Lerp(dayColor, duskColor, time);
                    realcolor2 = Color.Lerp(Color.white, dayColorB, time);
                }
                // The ranges meet at 1. Below 1, day blends to dusk; from 1 up, the day sky is
                // hidden and time2 and time3 take over.
                if (time >= 1f)
                {
                    self.daySky.alpha = 0f;
                    if (time2 > 0f && time2 < 1f)
                    {
                        self.duskSky.alpha = 1f - time2;
                        realcolor = Color.Lerp(duskColor, nightColor, time2);
                    }
                    if (time2 >= 1f)
                    {
                        self.duskSky.alpha = 0f;
                        realcolor = nightColor;
                    }
                    if (time3 > 0f && time3 < 1f)
                    {
                        realcolor2 = Color.Lerp(dayColorB, nightColorB, time3);
                    }
                    if (time3 >= 1f)
                    {
                        realcolor2 = nightColorB;
                    }
                }
                if (realcolor.HasValue)
                {
                    self.atmosphereColor = realcolor.Value;
                    Shader.SetGlobalVector("_AboveCloudsAtmosphereColor", self.atmosphereColor);
                }
                if (realcolor2.HasValue)
                {
                    Shader.SetGlobalVector("_MultiplyColor", realcolor2.Value);
                }
            }
        }

        private static void NightSky_ACV(On.AboveCloudsView.orig_Update orig, AboveCloudsView self, bool eu)
        {
            orig(self, eu);
            // Uses the same ramps and color steps as NightSky_RTV, with its own dusk and day-B
            // colors. It also fades in the spire lights and lightning.
            if (self.room.game.IsStorySession && self.room.game.GetStorySession.saveStateNumber.value == NikoEnums.Messiah && NikoOptions.NightMode.Value)
            {
                float timetonight = 1320f;
                float time = self.room.world.rainCycle.dayNightCounter / timetonight; //0 - daylight, 1 - dusk fully
                float time2 = (self.room.world.rainCycle.dayNightCounter - timetonight) / timetonight; //0 - dusk, 1 - night fully
                float time3 = (self.room.world.rainCycle.dayNightCounter - timetonight) / (timetonight * 1.25f);
                Color dayColor = new(0.16078432f, 0.23137255f, 0.31764707f);
                Color duskColor = new(0.5176471f, 0.3254902f, 0.40784314f);
                Color nightColor = new(0.04882353f, 0.0527451f, 0.06843138f);
                Color dayColorB = new(1f, 0.79f, 0.47f);
                Color nightColorB = new(0.078431375f, 0.14117648f, 0.21176471f);
                if (ModManager.MSC && self.room.game.IsStorySession && self.room.game.GetStorySession.saveStateNumber == MoreSlugcatsEnums.SlugcatStatsName.Rivulet)
                {
                    duskColor = new(0.7564706f, 0.3756863f, 0.3756863f);
                    dayColorB = new(1f, 0.79f, 0.47f);
                }
                Color? realcolor = null;
                Color? realcolor2 = null;
                // Both objects are null-checked because not every view has them. Their strength
                // follows time2, capped at 1: a time2 of 0.5 gives half strength, and 1.84 gives
                // full strength.
                if (self.spireLights != null)
                {
                    if (time2 > 0f)
                    {
                        self.spireLights.alpha = Mathf.Min(1f, time2);
                    }
                    else
                    {
                        self.spireLights.alpha = 0f;
                    }
                }
                if (self.pebblesLightning != null)
                {
                    if (time2 > 0f)
                    {
                        self.pebblesLightning.intensityMultiplier = Mathf.Min(1f, time2);
                    }
                    else
                    {
                        self.pebblesLightning.intensityMultiplier = 0f;
                    }
                }
                if (time > 0f && time < 1f)
                {
                    self.daySky.alpha = 1f - time;
                    realcolor = Color.Lerp(dayColor, duskColor, time);
                    realcolor2 = Color.Lerp(Color.white, dayColorB, time);
                }
                if (time >= 1f)
                {
                    self.daySky.alpha = 0f;
                    if (time2 > 0f && time2 < 1f)
                    {
                        self.duskSky.alpha = 1f - time2;
                        realcolor = Color.Lerp(duskColor, nightColor, time2);
                    }
                    if (time2 >= 1f)
                    {
                        self.duskSky.alpha = 0f;
                        realcolor = nightColor;
                    }
                    if (time3 > 0f && time3 < 1f)
                    {
                        realcolor2 = Color.Lerp(dayColorB, nightColorB, time3);
                    }
                    if (time3 >= 1f)
                    {
                        realcolor2 = nightColorB;
                    }
                }
                if (realcolor.HasValue)
                {
                    self.atmosphereColor = realcolor.Value;
                    Shader.SetGlobalVector("_AboveCloudsAtmosphereColor", self.atmosphereColor);
                }
                if (realcolor2.HasValue)
                {
                    Shader.SetGlobalVector("_MultiplyColor", realcolor2.Value);
                }
            }
        }

        private static void RoomCam_UpdateDayNightPalette(On.RoomCamera.orig_UpdateDayNightPalette orig, RoomCamera self)
        {
            // This block runs before orig, so orig then works from the palettes and blend set
            // here.
            if (self.game.IsStorySession && self.game.GetStorySession.saveStateNumber.value == NikoEnums.Messiah && NikoOptions.NightMode.Value)
            {
                // In a room with both AboveCloudsView and SkyAndLightBloom, the bloom effect's
                // amount is set to zero in the room settings.
                if (self.room.roomSettings.GetEffectAmount(RoomSettings.RoomEffect.Type.AboveCloudsView) > 0f && self.room.roomSettings.GetEffectAmount(RoomSettings.RoomEffect.Type.SkyAndLightBloom) > 0f)
                {
                    self.room.roomSettings.GetEffect(RoomSettings.RoomEffect.Type.SkyAndLightBloom).amount = 0f;
                }
                // Reloads dusk as palette A and night as palette B when the blend has reached 1,
                // when either palette differs, or when a refresh was requested.
                if (self.paletteBlend == 1f || self.paletteB != self.room.world.rainCycle.nightPalette || self.paletteA != self.room.world.rainCycle.duskPalette || self.dayNightNeedsRefresh)
                {
                    self.ChangeBothPalettes(self.room.world.rainCycle.duskPalette, self.room.world.rainCycle.nightPalette, self.effect_dayNight);
                }
                // While effect_dayNight is at most 1, the blend stays at or below 0.99, so the
                // paletteBlend == 1f test above does not reload both palettes on every call.
                // Room_Update sets effect_dayNight to 1, which gives a blend of 0.99.
                self.paletteBlend = self.effect_dayNight * 0.99f;
                self.ApplyFade();
                self.dayNightNeedsRefresh = false;
            }
            orig(self);
        }

        private static void RoomCamera_Update(On.RoomCamera.orig_Update orig, RoomCamera self)
        {
            orig(self);
            // Runs after orig, so these fixed values override whatever vanilla computed this
            // frame.
            if (self.game.IsStorySession && self.game.GetStorySession.saveStateNumber.value == NikoEnums.Messiah && NikoOptions.NightMode.Value)
            {
                self.currentPalette.darkness = 0.875f;
                self.effect_darkness = 0.875f;
                self.effect_desaturation = 0.65f;
            }
        }
        #endregion

        private static void Room_Update(On.Room.orig_Update orig, Room self)
        {
            orig(self);
            // Every frame for Messiah in night mode, this applies night palette data, keeps the
            // first camera at least 0.8 dark, sets clouds from the rain roll, and pins sunset at 0
            // and the day-night counter at 3750, which the sky handlers read as full night.
            if (self.game.IsStorySession && self.game.GetStorySession.saveStateNumber.value == NikoEnums.Messiah && NikoOptions.NightMode.Value)
            {
                //its night
                new PlacedObject.DayNightData(null)
                {
                    nightPalette = 10 //10 = Night
                }.Apply(self);
                // Only darkness below 0.8 is raised. A camera that is already darker, such as
                // 0.875 from RoomCamera_Update, is left alone.
                if (self.game.cameras[0].currentPalette.darkness < 0.8f)
                {
                    self.game.cameras[0].effect_dayNight = 1.0f;
                    self.game.cameras[0].currentPalette.darkness = 0.8f;
                }
                // A roll of 0.3 gives clouds of 0.3. The value changes only when Room_Loaded rolls
                // again.
                self.roomSettings.Clouds = RainyDay;
                self.world.rainCycle.sunDownStartTime = 0;
                self.world.rainCycle.dayNightCounter = 3750;
            }
        }

        private static void Player_NkoCheck(On.Player.orig_ctor orig, Player self, AbstractCreature abstractCreature, World world)
        {
            orig(self, abstractCreature, world);
            // Flags the player in NikoCWT, which Player_ThrowObject checks, and makes it a pup
            // that is not forced to be full grown.
            if (self.slugcatStats.name.value == NikoEnums.Messiah)
            {
                NikoCWT.GetCat(self).IsYourSlugcat = true;
                slugcatName = self.slugcatStats.name;
                self.playerState.forceFullGrown = false;
                self.setPupStatus(true);
            }
        }

        /// <summary>
        /// Rolls rain once per cycle, at the first story room load of a game or after a reset, and
        /// adds a rain effect to rooms with a rain or flood danger type.
        /// </summary>
        private static void Room_Loaded(On.Room.orig_Loaded orig, Room self)
        {
            orig(self);
            // Only story sessions with a save slot continue. Other sessions skip both the roll and
            // the rain.
            if (self != null && self.game != null && self.game.session != null && self.game.session is StoryGameSession && self.game.GetStorySession.saveState != null && self.game.GetStorySession.saveState.saveStateNumber != null)
            {
                slugcatName = self.game.GetStorySession.saveStateNumber;
                // Rolls when no roll is held or when a new game instance loads a room, so a roll
                // never carries over into another game.
                if (RainyDay == 0f || rainyGame != self.game)
                {
                    rainyGame = self.game;
                    RainyDay = UnityEngine.Random.value;

                    // These branches only log. From 0.96 up means pouring, from cloudynessNeeded
                    // up means rain, and anything lower is a dry cycle.
                    if (RainyDay >= 0.96f)
                        Debug.Log("Messiah => It's pouring.");
                    else if (RainyDay >= cloudynessNeeded)
                        Debug.Log("Messiah => Perfect day for some rain.");
                }

                // Rooms without a RoomRain object never get a rain effect.
                if (RainyDay > cloudynessNeeded && self.roomRain != null)
                {
                    // Contains compares the shared instances, so an effect already added is not
                    // added again.
                    if (((!self.roomSettings.effects.Contains(lightrainy) && RainyDay < 0.96f) || (!self.roomSettings.effects.Contains(pouringrainy) && RainyDay >= 0.96f))&&
                        (self.roomRain?.dangerType == RoomRain.DangerType.FloodAndRain || self.roomRain?.dangerType == RoomRain.DangerType.Rain))
                    {
                        // Uses the same 0.96 split as the log: a roll of 0.97 adds pouringrainy,
                        // and 0.8 adds lightrainy.
                        if (RainyDay >= 0.96f)
                            self.roomSettings.effects.Add(pouringrainy);
                        else
                            self.roomSettings.effects.Add(lightrainy);
                    }
                }
            }
        }

        private static void ShelterDoor_Close(On.ShelterDoor.orig_Close orig, ShelterDoor self)
        {
            // For Messiah, the shelter closes only when a Lightbulb is among the room's objects.
            // Without one, orig is skipped and the door stays open.
            if (self.room.game.GetStorySession.saveState.saveStateNumber.value == NikoEnums.Messiah)
            {
                bool hasLightbulb = false;
                // Flattens every object layer into one list and checks each object; the loop does
                // not stop at the first bulb.
                foreach (PhysicalObject phy in self.room.physicalObjects.SelectMany(p => p).ToList())
                {
                    if (phy is Lightbulb)
                    {
                        hasLightbulb = true;
                    }
                }
                if (hasLightbulb)
                {
                    orig(self);
                    // Clearing the roll after a close makes the next room load roll new weather.
                    RainyDay = 0f;
                }
            }
            else orig(self);
        }

        private static void PebblesConversation_AddEvents(On.SSOracleBehavior.PebblesConversation.orig_AddEvents orig, SSOracleBehavior.PebblesConversation self)
        {
            if (self.interfaceOwner.rainWorld.progression.PlayingAsSlugcat.value == NikoEnums.Messiah)
            {
                // For Messiah, Pebbles_White is replaced: instead of the vanilla events, it gets a
                // pause event with 10 and an FPDialouge object in the oracle's room. It also
                // raises SSaiConversationsHad, which NikoDialogScripts reads before the SS_D07 and
                // SS_L01 lines. Other ids, and other slugcats, run orig.
                switch (self.id.value)
                {
                    case "Pebbles_White":
                        self.events.Add(new SSOracleBehavior.PebblesConversation.PauseAndWaitForStillEvent(self, self.convBehav, 10));
                        self.owner.oracle.room.AddObject(new FPDialouge(self, self.owner.oracle.room));

                        self.owner.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SSaiConversationsHad++;
                        break;
                    default:
                        orig(self);
                        break;
                }
            }
            else orig(self);
            // Logs the conversation id for every conversation, whichever path ran.
            Plugin.Log.LogInfo(self.id);
        }

        private static void MoonConversation_AddEvents(On.SLOracleBehaviorHasMark.MoonConversation.orig_AddEvents orig, SLOracleBehaviorHasMark.MoonConversation self)
        {
            if (self.interfaceOwner.rainWorld.progression.PlayingAsSlugcat.value == NikoEnums.Messiah)
            {
                switch (self.id.value)
                {
                    // For Messiah, this conversation is swapped for an LTTMDialouge bound to the
                    // first realized player. orig does not run for it, so it gets no vanilla
                    // events.
                    case "MoonFirstPostMarkConversation":
                        self.myBehavior.oracle.room.AddObject(new LTTMDialouge(self, self.myBehavior.oracle.room, self.myBehavior.oracle.room.game.FirstRealizedPlayer));
                        break;
                    default:
                        orig(self);
                        break;
                }
            }
            else orig(self);
            Messiah.Plugin.Log.LogInfo(self.describeItem);
        }

        private static void RoomSpecificScript_AddRoomSpecificScript(On.RoomSpecificScript.orig_AddRoomSpecificScript orig, Room room)
        {
            orig(room);

            // The tutorial is added only the first time SH_A05 is realized, in a Messiah game on
            // cycle 0.
            if (room.abstractRoom.name == "SH_A05" && room.abstractRoom.firstTimeRealized && room.game.IsStorySession)
            {
                if (room.game.GetStorySession.saveState.saveStateNumber.value == NikoEnums.Messiah && room.game.GetStorySession.saveState.cycleNumber == 0)
                {
                    room.AddObject(new LightBulbTutorial());
                }
            }
        }

        private static void Player_ThrowObject(On.Player.orig_ThrowObject orig, Player self, int grasp, bool eu)
        {
            // Skips the vanilla throw when the grasp holds a Lightbulb and Player_NkoCheck flagged
            // the player, so the bulb stays in hand; anything else is thrown normally.
            if (!(self.grasps[grasp].grabbed is Lightbulb && NikoCWT.GetCat(self).IsYourSlugcat)) orig(self, grasp, eu);
        }
    }
}
