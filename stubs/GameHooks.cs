// Stand-in for the game's HookGen assembly (the On.* hooks): for each hooked game method, an orig_
// and a hook_ delegate and a static event. `+=` adds a hook; the game's method runs the chain, the
// last hook added outermost, each hook's orig calling the next, the innermost the game's own body.
using System;
using System.Collections.Generic;

namespace On
{
    internal static class HookChain
    {
        /// <summary>
        /// In this stub the chain is wrapped anew from the list on every Run call, from first-added
        /// inward to last-added outermost, and is then invoked once. Real HookGen hooks instead
        /// take effect through a detour on the game method, so a plain call to that method goes
        /// through them without any Run call.
        /// </summary>
        internal static TOrig Build<TOrig, THook>(List<THook> hooks, TOrig body, Func<THook, TOrig, TOrig> wrap)
        {
            foreach (THook hook in hooks.ToArray())
                body = wrap(hook, body);
            return body;
        }
    }

    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        internal static readonly List<hook_OnModsInit> OnModsInitHooks = new List<hook_OnModsInit>();
        /// <summary>
        /// Adding a hook in this stub only appends the delegate to a list, and nothing calls it
        /// unless the matching Run method is called with a body. Real HookGen events apply a
        /// runtime detour to the game method as soon as they are added.
        /// </summary>
        public static event hook_OnModsInit OnModsInit { add => OnModsInitHooks.Add(value); remove => OnModsInitHooks.Remove(value); }
        internal static void RunOnModsInit(global::RainWorld self, orig_OnModsInit body) =>
            HookChain.Build(OnModsInitHooks, body, (h, o) => (a) => h(o, a))(self);
    }

    public static class Player
    {
        public delegate void orig_ctor(global::Player self, global::AbstractCreature abstractCreature, global::World world);
        public delegate void hook_ctor(orig_ctor orig, global::Player self, global::AbstractCreature abstractCreature, global::World world);
        internal static readonly List<hook_ctor> ctorHooks = new List<hook_ctor>();
        public static event hook_ctor ctor { add => ctorHooks.Add(value); remove => ctorHooks.Remove(value); }
        internal static void Runctor(global::Player self, global::AbstractCreature abstractCreature, global::World world, orig_ctor body) =>
            HookChain.Build(ctorHooks, body, (h, o) => (a, b, c) => h(o, a, b, c))(self, abstractCreature, world);
        public delegate void orig_ThrowObject(global::Player self, int grasp, bool eu);
        public delegate void hook_ThrowObject(orig_ThrowObject orig, global::Player self, int grasp, bool eu);
        internal static readonly List<hook_ThrowObject> ThrowObjectHooks = new List<hook_ThrowObject>();
        public static event hook_ThrowObject ThrowObject { add => ThrowObjectHooks.Add(value); remove => ThrowObjectHooks.Remove(value); }
        internal static void RunThrowObject(global::Player self, int grasp, bool eu, orig_ThrowObject body) =>
            HookChain.Build(ThrowObjectHooks, body, (h, o) => (a, b, c) => h(o, a, b, c))(self, grasp, eu);
        public delegate bool orig_CanEatMeat(global::Player self, global::Creature crit);
        public delegate bool hook_CanEatMeat(orig_CanEatMeat orig, global::Player self, global::Creature crit);
        internal static readonly List<hook_CanEatMeat> CanEatMeatHooks = new List<hook_CanEatMeat>();
        public static event hook_CanEatMeat CanEatMeat { add => CanEatMeatHooks.Add(value); remove => CanEatMeatHooks.Remove(value); }
        internal static bool RunCanEatMeat(global::Player self, global::Creature crit, orig_CanEatMeat body) =>
            HookChain.Build(CanEatMeatHooks, body, (h, o) => (a, b) => h(o, a, b))(self, crit);
        public delegate void orig_ThrownSpear(global::Player self, global::Spear spear);
        public delegate void hook_ThrownSpear(orig_ThrownSpear orig, global::Player self, global::Spear spear);
        internal static readonly List<hook_ThrownSpear> ThrownSpearHooks = new List<hook_ThrownSpear>();
        public static event hook_ThrownSpear ThrownSpear { add => ThrownSpearHooks.Add(value); remove => ThrownSpearHooks.Remove(value); }
        internal static void RunThrownSpear(global::Player self, global::Spear spear, orig_ThrownSpear body) =>
            HookChain.Build(ThrownSpearHooks, body, (h, o) => (a, b) => h(o, a, b))(self, spear);
    }

    public static class PlayerGraphics
    {
        public delegate void orig_InitiateSprites(global::PlayerGraphics self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam);
        public delegate void hook_InitiateSprites(orig_InitiateSprites orig, global::PlayerGraphics self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam);
        internal static readonly List<hook_InitiateSprites> InitiateSpritesHooks = new List<hook_InitiateSprites>();
        public static event hook_InitiateSprites InitiateSprites { add => InitiateSpritesHooks.Add(value); remove => InitiateSpritesHooks.Remove(value); }
        internal static void RunInitiateSprites(global::PlayerGraphics self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, orig_InitiateSprites body) =>
            HookChain.Build(InitiateSpritesHooks, body, (h, o) => (a, b, c) => h(o, a, b, c))(self, sLeaser, rCam);
        public delegate void orig_DrawSprites(global::PlayerGraphics self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, float timeStacker, global::UnityEngine.Vector2 camPos);
        public delegate void hook_DrawSprites(orig_DrawSprites orig, global::PlayerGraphics self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, float timeStacker, global::UnityEngine.Vector2 camPos);
        internal static readonly List<hook_DrawSprites> DrawSpritesHooks = new List<hook_DrawSprites>();
        public static event hook_DrawSprites DrawSprites { add => DrawSpritesHooks.Add(value); remove => DrawSpritesHooks.Remove(value); }
        internal static void RunDrawSprites(global::PlayerGraphics self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, float timeStacker, global::UnityEngine.Vector2 camPos, orig_DrawSprites body) =>
            HookChain.Build(DrawSpritesHooks, body, (h, o) => (a, b, c, d, e) => h(o, a, b, c, d, e))(self, sLeaser, rCam, timeStacker, camPos);
        public delegate void orig_AddToContainer(global::PlayerGraphics self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, global::FContainer newContatiner);
        public delegate void hook_AddToContainer(orig_AddToContainer orig, global::PlayerGraphics self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, global::FContainer newContatiner);
        internal static readonly List<hook_AddToContainer> AddToContainerHooks = new List<hook_AddToContainer>();
        public static event hook_AddToContainer AddToContainer { add => AddToContainerHooks.Add(value); remove => AddToContainerHooks.Remove(value); }
        internal static void RunAddToContainer(global::PlayerGraphics self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, global::FContainer newContatiner, orig_AddToContainer body) =>
            HookChain.Build(AddToContainerHooks, body, (h, o) => (a, b, c, d) => h(o, a, b, c, d))(self, sLeaser, rCam, newContatiner);
    }

    public static class Room
    {
        public delegate void orig_Loaded(global::Room self);
        public delegate void hook_Loaded(orig_Loaded orig, global::Room self);
        internal static readonly List<hook_Loaded> LoadedHooks = new List<hook_Loaded>();
        public static event hook_Loaded Loaded { add => LoadedHooks.Add(value); remove => LoadedHooks.Remove(value); }
        internal static void RunLoaded(global::Room self, orig_Loaded body) =>
            HookChain.Build(LoadedHooks, body, (h, o) => (a) => h(o, a))(self);
        public delegate void orig_Update(global::Room self);
        public delegate void hook_Update(orig_Update orig, global::Room self);
        internal static readonly List<hook_Update> UpdateHooks = new List<hook_Update>();
        public static event hook_Update Update { add => UpdateHooks.Add(value); remove => UpdateHooks.Remove(value); }
        internal static void RunUpdate(global::Room self, orig_Update body) =>
            HookChain.Build(UpdateHooks, body, (h, o) => (a) => h(o, a))(self);
        public delegate void orig_NowViewed(global::Room self);
        public delegate void hook_NowViewed(orig_NowViewed orig, global::Room self);
        internal static readonly List<hook_NowViewed> NowViewedHooks = new List<hook_NowViewed>();
        public static event hook_NowViewed NowViewed { add => NowViewedHooks.Add(value); remove => NowViewedHooks.Remove(value); }
        internal static void RunNowViewed(global::Room self, orig_NowViewed body) =>
            HookChain.Build(NowViewedHooks, body, (h, o) => (a) => h(o, a))(self);
    }

    public static class RoomSpecificScript
    {
        public delegate void orig_AddRoomSpecificScript(global::Room room);
        public delegate void hook_AddRoomSpecificScript(orig_AddRoomSpecificScript orig, global::Room room);
        internal static readonly List<hook_AddRoomSpecificScript> AddRoomSpecificScriptHooks = new List<hook_AddRoomSpecificScript>();
        public static event hook_AddRoomSpecificScript AddRoomSpecificScript { add => AddRoomSpecificScriptHooks.Add(value); remove => AddRoomSpecificScriptHooks.Remove(value); }
        internal static void RunAddRoomSpecificScript(global::Room room, orig_AddRoomSpecificScript body) =>
            HookChain.Build(AddRoomSpecificScriptHooks, body, (h, o) => (a) => h(o, a))(room);
    }

    public static class SLOracleBehaviorHasMark
    {
        public static class MoonConversation
        {
            public delegate void orig_AddEvents(global::SLOracleBehaviorHasMark.MoonConversation self);
            public delegate void hook_AddEvents(orig_AddEvents orig, global::SLOracleBehaviorHasMark.MoonConversation self);
            internal static readonly List<hook_AddEvents> AddEventsHooks = new List<hook_AddEvents>();
            public static event hook_AddEvents AddEvents { add => AddEventsHooks.Add(value); remove => AddEventsHooks.Remove(value); }
            internal static void RunAddEvents(global::SLOracleBehaviorHasMark.MoonConversation self, orig_AddEvents body) =>
                HookChain.Build(AddEventsHooks, body, (h, o) => (a) => h(o, a))(self);
        }
    }

    public static class SSOracleBehavior
    {
        public static class PebblesConversation
        {
            public delegate void orig_AddEvents(global::SSOracleBehavior.PebblesConversation self);
            public delegate void hook_AddEvents(orig_AddEvents orig, global::SSOracleBehavior.PebblesConversation self);
            internal static readonly List<hook_AddEvents> AddEventsHooks = new List<hook_AddEvents>();
            public static event hook_AddEvents AddEvents { add => AddEventsHooks.Add(value); remove => AddEventsHooks.Remove(value); }
            internal static void RunAddEvents(global::SSOracleBehavior.PebblesConversation self, orig_AddEvents body) =>
                HookChain.Build(AddEventsHooks, body, (h, o) => (a) => h(o, a))(self);
        }
    }

    public static class ShelterDoor
    {
        public delegate void orig_Close(global::ShelterDoor self);
        public delegate void hook_Close(orig_Close orig, global::ShelterDoor self);
        internal static readonly List<hook_Close> CloseHooks = new List<hook_Close>();
        public static event hook_Close Close { add => CloseHooks.Add(value); remove => CloseHooks.Remove(value); }
        internal static void RunClose(global::ShelterDoor self, orig_Close body) =>
            HookChain.Build(CloseHooks, body, (h, o) => (a) => h(o, a))(self);
    }

    public static class RoomCamera
    {
        public delegate void orig_Update(global::RoomCamera self);
        public delegate void hook_Update(orig_Update orig, global::RoomCamera self);
        internal static readonly List<hook_Update> UpdateHooks = new List<hook_Update>();
        public static event hook_Update Update { add => UpdateHooks.Add(value); remove => UpdateHooks.Remove(value); }
        internal static void RunUpdate(global::RoomCamera self, orig_Update body) =>
            HookChain.Build(UpdateHooks, body, (h, o) => (a) => h(o, a))(self);
        public delegate void orig_UpdateDayNightPalette(global::RoomCamera self);
        public delegate void hook_UpdateDayNightPalette(orig_UpdateDayNightPalette orig, global::RoomCamera self);
        internal static readonly List<hook_UpdateDayNightPalette> UpdateDayNightPaletteHooks = new List<hook_UpdateDayNightPalette>();
        public static event hook_UpdateDayNightPalette UpdateDayNightPalette { add => UpdateDayNightPaletteHooks.Add(value); remove => UpdateDayNightPaletteHooks.Remove(value); }
        internal static void RunUpdateDayNightPalette(global::RoomCamera self, orig_UpdateDayNightPalette body) =>
            HookChain.Build(UpdateDayNightPaletteHooks, body, (h, o) => (a) => h(o, a))(self);
    }

    public static class AboveCloudsView
    {
        public delegate void orig_Update(global::AboveCloudsView self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::AboveCloudsView self, bool eu);
        internal static readonly List<hook_Update> UpdateHooks = new List<hook_Update>();
        public static event hook_Update Update { add => UpdateHooks.Add(value); remove => UpdateHooks.Remove(value); }
        internal static void RunUpdate(global::AboveCloudsView self, bool eu, orig_Update body) =>
            HookChain.Build(UpdateHooks, body, (h, o) => (a, b) => h(o, a, b))(self, eu);
    }

    public static class RoofTopView
    {
        public delegate void orig_Update(global::RoofTopView self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::RoofTopView self, bool eu);
        internal static readonly List<hook_Update> UpdateHooks = new List<hook_Update>();
        public static event hook_Update Update { add => UpdateHooks.Add(value); remove => UpdateHooks.Remove(value); }
        internal static void RunUpdate(global::RoofTopView self, bool eu, orig_Update body) =>
            HookChain.Build(UpdateHooks, body, (h, o) => (a, b) => h(o, a, b))(self, eu);
    }

}
