// Stand-in for the game's own assembly (Rain World's Assembly-CSharp, with RWCustom, HUD, Music,
// MoreSlugcats and the Remix options UI). It holds only the types and members that the plug-in
// calls and that the host needs to run a story game's frames, each doing the small real thing the
// plug-in's result depends on: rooms with update lists, a camera with sprite leasers and a HUD,
// players that grab and throw, conversations and dialog boxes, and records of what the game was
// asked to do (sounds, saves, fades, process switches). No physics, rendering or real menus.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using RWCustom;
using UnityEngine;

/// <summary>The game's extensible enums: a value by name, registered when asked to.</summary>
public class ExtEnum<T> where T : ExtEnum<T>
{
    public static readonly List<string> values = new List<string>();
    public string value;

    public ExtEnum(string value, bool register = false)
    {
        this.value = value;
        if (register && !values.Contains(value))
            values.Add(value);
    }

    public override string ToString() => value;
}

public class RainWorld
{
    public PlayerProgression progression = new PlayerProgression();
    public InGameTranslator inGameTranslator = new InGameTranslator();
    public void OnModsInit() => On.RainWorld.RunOnModsInit(this, self => { });
}

public class InGameTranslator
{
    /// <summary>
    /// Returns the text unchanged, where the game's translator looks it up for the current
    /// language.
    /// </summary>
    public string Translate(string s) => s;
}

public class PlayerProgression
{
    public SlugcatStats.Name PlayingAsSlugcat { get; set; }
    public readonly List<SlugcatStats.Name> wipedSaveStates = new List<SlugcatStats.Name>();
    public int saves;
    /// <summary>
    /// Only records the slugcat, where the game erases that save state's progress.
    /// </summary>
    public void WipeSaveState(SlugcatStats.Name saveStateNumber) => wipedSaveStates.Add(saveStateNumber);
    /// <summary>
    /// Only counts the calls and ignores the argument, where the game writes the world state and
    /// progression to the save file.
    /// </summary>
    public void SaveWorldStateAndProgression(bool malnourished) => saves++;
}

public class ProcessManager
{
    public class ProcessID : ExtEnum<ProcessID>
    {
        public static readonly ProcessID Statistics = new ProcessID("Statistics", true);
        public ProcessID(string value, bool register = false) : base(value, register) { }
    }

    public RainWorld rainWorld;
    public Music.MusicPlayer musicPlayer = new Music.MusicPlayer();
    public float fadeToBlack, blackFadeTime;
    public bool fadeSpriteInitiated;
    public ProcessID upcomingProcess;
    public ProcessManager(RainWorld rainWorld) { this.rainWorld = rainWorld; }
    public void InitFadeSprite() => fadeSpriteInitiated = true;
    /// <summary>
    /// Only records the ID and ignores the fade time, where the game fades out and then switches to
    /// that process.
    /// </summary>
    public void RequestMainProcessSwitch(ProcessID ID, float fadeOutSeconds) => upcomingProcess = ID;
}

public class SlugcatStats
{
    public class Name : ExtEnum<Name>
    {
        public static readonly Name White = new Name("White", true);
        public Name(string value, bool register = false) : base(value, register) { }
    }

    public Name name;
    public SlugcatStats(Name slugcat) { name = slugcat; }
}

public static class ModManager
{
    public class Mod
    {
        public string id, path;
    }

    public static List<Mod> ActiveMods = new List<Mod>();
    public static bool MSC;

    /// <summary>Host: the mod folders the player enabled; each one's modinfo.json gives its id.</summary>
    public static void SetActiveMods(params string[] modFolders)
    {
        ActiveMods = modFolders.Select(folder =>
        {
            var info = JObject.Parse(File.ReadAllText(Path.Combine(folder, "modinfo.json")));
            return new Mod { id = (string)info["id"], path = folder };
        }).ToList();
    }
}

public static class MachineConnector
{
    static readonly Dictionary<string, OptionInterface> registeredOIs = new Dictionary<string, OptionInterface>();

    public static bool IsThisModActive(string modID) => ModManager.ActiveMods.Any(m => m.id == modID);

    public static bool SetRegisteredOI(string modID, OptionInterface oi)
    {
        if (!IsThisModActive(modID))
        {
            Debug.Log("MachineConnector: refused an interface for inactive mod " + modID);
            return false;
        }
        registeredOIs[modID] = oi;
        return true;
    }

    public static OptionInterface GetRegisteredOI(string modID) => registeredOIs.TryGetValue(modID, out var oi) ? oi : null;
}

public class OptionInterface
{
    public class ConfigHolder
    {
        /// <summary>
        /// The key is ignored and the default becomes the value, where Remix binds the entry under
        /// its key and loads any value saved for it.
        /// </summary>
        public Configurable<T> Bind<T>(string key, T defaultValue) => new Configurable<T>(defaultValue);
    }

    public ConfigHolder config = new ConfigHolder();
    public Menu.Remix.MixedUI.OpTab[] Tabs;
    public virtual void Initialize() { }
    /// <summary>
    /// Returns the text unchanged, where the game translates it for the current language.
    /// </summary>
    public static string Translate(string text) => text;
}

public class Configurable<T>
{
    public T Value { get; set; }
    public Configurable(T defaultValue) { Value = defaultValue; }
}

public struct EntityID
{
    public int spawner, number;
    public EntityID(int spawner, int number) { this.spawner = spawner; this.number = number; }
    public override string ToString() => $"ID.{spawner}.{number}";
    public static EntityID FromString(string s)
    {
        string[] p = s.Split('.');
        return new EntityID(int.Parse(p[1]), int.Parse(p[2]));
    }
}

public struct WorldCoordinate
{
    public int room, x, y, abstractNode;
    public WorldCoordinate(int room, int x, int y, int abstractNode) { this.room = room; this.x = x; this.y = y; this.abstractNode = abstractNode; }
    public string SaveToString() => $"{room}.{x}.{y}.{abstractNode}";
    public static WorldCoordinate FromString(string s)
    {
        int[] p = s.Split('.').Select(int.Parse).ToArray();
        return new WorldCoordinate(p[0], p[1], p[2], p[3]);
    }
}

public class AbstractPhysicalObject
{
    public class AbstractObjectType : ExtEnum<AbstractObjectType>
    {
        public static readonly AbstractObjectType Creature = new AbstractObjectType("Creature", true);
        public static readonly AbstractObjectType Spear = new AbstractObjectType("Spear", true);
        public AbstractObjectType(string value, bool register = false) : base(value, register) { }
    }

    public World world;
    public AbstractObjectType type;
    public PhysicalObject realizedObject;
    public WorldCoordinate pos;
    public EntityID ID;

    public AbstractPhysicalObject(World world, AbstractObjectType type, PhysicalObject realizedObject, WorldCoordinate pos, EntityID ID)
    {
        this.world = world;
        this.type = type;
        this.realizedObject = realizedObject;
        this.pos = pos;
        this.ID = ID;
    }

    public AbstractRoom Room => world.GetAbstractRoom(pos.room);
    public virtual void Realize() { }

    public void RealizeInRoom()
    {
        Realize();
        realizedObject.PlaceInRoom(Room.realizedRoom);
    }

    /// <summary>The save string the game writes for an object: its ID, type and position.</summary>
    public override string ToString() => string.Join("<oA>", ID, type, pos.SaveToString());
}

public class AbstractSpear : AbstractPhysicalObject
{
    public AbstractSpear(World world, Spear realizedObject, WorldCoordinate pos, EntityID ID, bool explosive)
        : base(world, AbstractObjectType.Spear, realizedObject, pos, ID) { }

    public override void Realize()
    {
        base.Realize();
        if (realizedObject == null)
            realizedObject = new Spear(this, world);
    }
}

public class CreatureTemplate
{
    public class Type : ExtEnum<Type>
    {
        public static readonly Type Slugcat = new Type("Slugcat", true);
        public static readonly Type GreenLizard = new Type("GreenLizard", true);
        public Type(string value, bool register = false) : base(value, register) { }
    }
}

public class AbstractCreature : AbstractPhysicalObject
{
    public CreatureTemplate.Type creatureTemplateType;
    public Creature realizedCreature;

    public AbstractCreature(World world, CreatureTemplate.Type creatureType, WorldCoordinate pos, EntityID ID)
        : base(world, AbstractObjectType.Creature, null, pos, ID) { creatureTemplateType = creatureType; }

    public override void Realize()
    {
        if (realizedCreature == null)
            realizedCreature = creatureTemplateType == CreatureTemplate.Type.Slugcat ? new Player(this, world) : new Creature(this, world);
        realizedObject = realizedCreature;
    }
}

public class World
{
    public RainWorldGame game;
    public RainCycle rainCycle = new RainCycle();
    public readonly List<AbstractRoom> abstractRooms = new List<AbstractRoom>();
    public World(RainWorldGame game) { this.game = game; }

    /// <summary>The room of that name; the host's world makes it on first ask.</summary>
    public AbstractRoom GetAbstractRoom(string name)
    {
        // An unknown name makes a new room here, where the game's lookup gives null for a room its
        // world doesn't have.
        AbstractRoom room = abstractRooms.Find(r => r.name == name);
        if (room == null)
            abstractRooms.Add(room = new AbstractRoom(name, this, abstractRooms.Count));
        return room;
    }

    public AbstractRoom GetAbstractRoom(int index) => abstractRooms[index];
}

public class RainCycle
{
    public int dayNightCounter;
    public int sunDownStartTime = 24000;
    public int duskPalette = 23;
    public int nightPalette = 10;
}

public class AbstractRoom
{
    public string name;
    public World world;
    public int index;
    public List<AbstractCreature> creatures = new List<AbstractCreature>();
    public List<AbstractPhysicalObject> entities = new List<AbstractPhysicalObject>();
    public bool firstTimeRealized = true;
    public Room realizedRoom;
    /// <summary>What the game reads from the room's files; the host sets them before realizing.</summary>
    public RoomSettings roomSettings = new RoomSettings();
    public RoomRain.DangerType rainDanger = RoomRain.DangerType.None;

    public AbstractRoom(string name, World world, int index) { this.name = name; this.world = world; this.index = index; }

    public void AddEntity(AbstractPhysicalObject ent)
    {
        entities.Add(ent);
        if (ent is AbstractCreature creature)
            creatures.Add(creature);
    }

    /// <summary>Makes the Room, then, as the game does: Loaded, the room's scripts, the entities realized.</summary>
    public Room RealizeRoom()
    {
        realizedRoom = new Room(world.game, world, this);
        realizedRoom.Loaded();
        RoomSpecificScript.AddRoomSpecificScript(realizedRoom);
        foreach (AbstractPhysicalObject ent in entities.ToList())
            if (ent.realizedObject == null)
                ent.RealizeInRoom();
        firstTimeRealized = false;
        return realizedRoom;
    }
}

public class RoomSettings
{
    public class RoomEffect
    {
        public class Type : ExtEnum<Type>
        {
            public static readonly Type AboveCloudsView = new Type("AboveCloudsView", true);
            public static readonly Type SkyAndLightBloom = new Type("SkyAndLightBloom", true);
            public static readonly Type LightRain = new Type("LightRain", true);
            public static readonly Type HeavyRain = new Type("HeavyRain", true);
            public static readonly Type ZeroG = new Type("ZeroG", true);
            public Type(string value, bool register = false) : base(value, register) { }
        }

        public Type type;
        public float amount;
        public RoomEffect(Type type, float amount, bool inherited) { this.type = type; this.amount = amount; }
    }

    public List<RoomEffect> effects = new List<RoomEffect>();
    public float Clouds { get; set; }
    public RoomEffect GetEffect(RoomEffect.Type type) => effects.Find(e => e.type == type);
    public float GetEffectAmount(RoomEffect.Type type) => GetEffect(type)?.amount ?? 0f;
}

public class RoomRain
{
    public class DangerType : ExtEnum<DangerType>
    {
        public static readonly DangerType None = new DangerType("None", true);
        public static readonly DangerType Rain = new DangerType("Rain", true);
        public static readonly DangerType FloodAndRain = new DangerType("FloodAndRain", true);
        public DangerType(string value, bool register = false) : base(value, register) { }
    }

    public DangerType dangerType;
    public RoomRain(DangerType dangerType) { this.dangerType = dangerType; }
}

public class SoundID : ExtEnum<SoundID>
{
    public static readonly SoundID Weapon_Skid = new SoundID("Weapon_Skid", true);
    public static readonly SoundID Spear_Bounce_Off_Creauture_Shell = new SoundID("Spear_Bounce_Off_Creauture_Shell", true);
    public static readonly SoundID SS_AI_Give_The_Mark_Boom = new SoundID("SS_AI_Give_The_Mark_Boom", true);
    public SoundID(string value, bool register = false) : base(value, register) { }
}

public class Room
{
    public RainWorldGame game;
    public World world;
    public AbstractRoom abstractRoom;
    public RoomSettings roomSettings;
    public RoomRain roomRain;
    public List<UpdatableAndDeletable> updateList = new List<UpdatableAndDeletable>();
    public List<PhysicalObject>[] physicalObjects = { new List<PhysicalObject>(), new List<PhysicalObject>(), new List<PhysicalObject>() };
    public readonly List<SoundID> playedSounds = new List<SoundID>();
    public int screenMovements;

    public Room(RainWorldGame game, World world, AbstractRoom abstractRoom)
    {
        this.game = game;
        this.world = world;
        this.abstractRoom = abstractRoom;
        roomSettings = abstractRoom.roomSettings;
        roomRain = new RoomRain(abstractRoom.rainDanger);
    }

    /// <summary>
    /// The core is empty, so only hooks add anything to the room. The game's Loaded sets the room
    /// up, including adding objects for effects such as AboveCloudsView.
    /// </summary>
    public void Loaded() => On.Room.RunLoaded(this, self => { });
    public void NowViewed() => On.Room.RunNowViewed(this, self => { });

    /// <summary>Updates the objects in the order they were added, then drops those slated for deletion.</summary>
    public void Update() => On.Room.RunUpdate(this, self =>
    {
        for (int i = 0; i < self.updateList.Count; i++)
            if (!self.updateList[i].slatedForDeletetion)
                self.updateList[i].Update(false);
        self.updateList.RemoveAll(o => o.slatedForDeletetion);
        foreach (var layer in self.physicalObjects)
            layer.RemoveAll(o => o.slatedForDeletetion);
    });

    public void AddObject(UpdatableAndDeletable obj)
    {
        obj.room = this;
        updateList.Add(obj);
        if (obj is PhysicalObject physicalObject)
            physicalObjects[physicalObject.collisionLayer].Add(physicalObject);
        foreach (RoomCamera camera in game.cameras)
            if (camera.room == this)
                camera.NewObjectInRoom(obj);
    }

    /// <summary>
    /// Both overloads only record the sound ID, where the game plays the sound.
    /// </summary>
    public void PlaySound(SoundID soundId, float pan, float vol, float pitch) => playedSounds.Add(soundId);
    public void PlaySound(SoundID soundId, BodyChunk chunk, bool loop, float vol, float pitch) => playedSounds.Add(soundId);
    /// <summary>
    /// Only counts the calls, where the game shakes and bumps the camera.
    /// </summary>
    public void ScreenMovement(Vector2? pos, Vector2 bump, float shake) => screenMovements++;
    public Vector2 MiddleOfTile(WorldCoordinate coord) => new Vector2(coord.x * 20f + 10f, coord.y * 20f + 10f);
    public WorldCoordinate GetWorldCoordinate(Vector2 pos) => new WorldCoordinate(abstractRoom.index, (int)Math.Floor(pos.x / 20f), (int)Math.Floor(pos.y / 20f), -1);
}

public static class RoomSpecificScript
{
    public static void AddRoomSpecificScript(Room room) => On.RoomSpecificScript.RunAddRoomSpecificScript(room, r => { });
}

public class PlacedObject
{
    public class DayNightData
    {
        public PlacedObject owner;
        public int nightPalette;
        public DayNightData(PlacedObject owner) { this.owner = owner; }
        public void Apply(Room room) => room.world.rainCycle.nightPalette = nightPalette;
    }
}

public class UpdatableAndDeletable
{
    public Room room;
    public bool slatedForDeletetion;
    public virtual void Update(bool eu) { }
    public virtual void Destroy() => slatedForDeletetion = true;
}

public interface IDrawable
{
    void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);
    void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);
    void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner);
}

public class BodyChunk
{
    public Vector2 pos, lastPos, vel;
    public float rad, mass;

    public BodyChunk(PhysicalObject owner, int index, Vector2 pos, float rad, float mass)
    {
        this.pos = lastPos = pos;
        this.rad = rad;
        this.mass = mass;
    }

    /// <summary>Chunks here don't spin: always upright.</summary>
    public Vector2 Rotation => new Vector2(0f, 1f);
    public void HardSetPosition(Vector2 newPos) => pos = lastPos = newPos;
}

public static class SharedPhysics
{
    public struct CollisionResult
    {
        public PhysicalObject obj;
        public BodyChunk chunk;
        public bool hitSomething;
        public CollisionResult(PhysicalObject obj, BodyChunk chunk, bool hitSomething) { this.obj = obj; this.chunk = chunk; this.hitSomething = hitSomething; }
    }
}

public class PhysicalObject : UpdatableAndDeletable
{
    public class BodyChunkConnection
    {
        public enum Type { Normal }
        public BodyChunkConnection(BodyChunk chunk1, BodyChunk chunk2, float distance, Type type, float elasticity, float weightSymmetry) { }
    }

    public AbstractPhysicalObject abstractPhysicalObject;
    public BodyChunk[] bodyChunks = new BodyChunk[0];
    public BodyChunkConnection[] bodyChunkConnections = new BodyChunkConnection[0];
    public float airFriction, gravity, bounce, surfaceFriction, waterFriction, buoyancy;
    public int collisionLayer;
    public bool CollideWithObjects { get; set; } = true;
    public bool GoThroughFloors { get; set; }
    public List<Creature.Grasp> grabbedBy = new List<Creature.Grasp>();
    public GraphicsModule graphicsModule;

    public PhysicalObject(AbstractPhysicalObject abstractPhysicalObject) { this.abstractPhysicalObject = abstractPhysicalObject; }

    public BodyChunk firstChunk => bodyChunks[0];

    public virtual void PlaceInRoom(Room placeRoom)
    {
        placeRoom.AddObject(this);
        foreach (BodyChunk chunk in bodyChunks)
            chunk.HardSetPosition(placeRoom.MiddleOfTile(abstractPhysicalObject.pos));
    }

    /// <summary>Moves the chunks by their velocity; collisions are reported by the host.</summary>
    public override void Update(bool eu)
    {
        // Velocity alone moves the chunks. No gravity, friction or terrain collision act on them,
        // unlike in the game.
        foreach (BodyChunk chunk in bodyChunks)
        {
            chunk.lastPos = chunk.pos;
            chunk.pos += chunk.vel;
        }
    }

    public virtual void TerrainImpact(int chunk, IntVector2 direction, float speed, bool firstContact) { }
}

public class Weapon : PhysicalObject, IDrawable
{
    public Creature thrownBy;
    public Weapon(AbstractPhysicalObject abstractPhysicalObject, World world) : base(abstractPhysicalObject) { }
    public virtual bool HitSomething(SharedPhysics.CollisionResult result, bool eu) => false;
    public virtual void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) { }
    public virtual void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) { }

    public virtual void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
    {
        newContatiner = newContatiner ?? rCam.ReturnFContainer("Items");
        foreach (FSprite sprite in sLeaser.sprites)
            newContatiner.AddChild(sprite);
    }
}

public class Spear : Weapon
{
    public float spearDamageBonus = 1f;

    public Spear(AbstractPhysicalObject abstractPhysicalObject, World world) : base(abstractPhysicalObject, world)
    {
        bodyChunks = new[] { new BodyChunk(this, 0, Vector2.zero, 5f, 0.07f) };
    }

    public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        sLeaser.sprites = new[] { new FSprite("Futile_White") };
        AddToContainer(sLeaser, rCam, null);
    }

    public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) =>
        sLeaser.sprites[0].SetPosition(Vector2.Lerp(firstChunk.lastPos, firstChunk.pos, timeStacker) - camPos);
}

public class Creature : PhysicalObject
{
    public class Grasp
    {
        public Creature grabber;
        public PhysicalObject grabbed;
        public int graspUsed;
        public Grasp(Creature grabber, PhysicalObject grabbed, int graspUsed) { this.grabber = grabber; this.grabbed = grabbed; this.graspUsed = graspUsed; }
    }

    public AbstractCreature abstractCreature;
    public Grasp[] grasps = new Grasp[2];
    public bool dead;
    public int stun;

    public Creature(AbstractCreature abstractCreature, World world) : base(abstractCreature)
    {
        this.abstractCreature = abstractCreature;
        bodyChunks = new[] { new BodyChunk(this, 0, Vector2.zero, 10f, 0.5f) };
    }

    public BodyChunk mainBodyChunk => bodyChunks[0];
    public virtual void Die() => dead = true;
    public void Stun(int st) => stun = Math.Max(stun, st);

    public void Grab(PhysicalObject obj, int graspUsed)
    {
        ReleaseGrasp(graspUsed);
        grasps[graspUsed] = new Grasp(this, obj, graspUsed);
        obj.grabbedBy.Add(grasps[graspUsed]);
    }

    public void ReleaseGrasp(int grasp)
    {
        if (grasps[grasp] == null)
            return;
        grasps[grasp].grabbed.grabbedBy.Remove(grasps[grasp]);
        grasps[grasp] = null;
    }
}

public class Scavenger : Creature
{
    public Scavenger(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { }
}

public class PlayerState
{
    public bool forceFullGrown = true;
    public bool isPup;
}

public class Player : Creature
{
    public enum ObjectGrabability { CantGrab, OneHand, BigOneHand, TwoHands, Drag }

    public class BodyModeIndex : ExtEnum<BodyModeIndex>
    {
        public static readonly BodyModeIndex Stand = new BodyModeIndex("Stand", true);
        public static readonly BodyModeIndex Crawl = new BodyModeIndex("Crawl", true);
        public BodyModeIndex(string value, bool register = false) : base(value, register) { }
    }

    public class PlayerController { }

    public SlugcatStats slugcatStats;
    public PlayerState playerState;
    public PlayerController controller;
    public BodyModeIndex bodyMode = BodyModeIndex.Stand;
    public int ThrowDirection { get; set; } = 1;

    public Player(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) =>
        On.Player.Runctor(this, abstractCreature, world, (self, creature, w) =>
        {
            self.slugcatStats = new SlugcatStats(w.game.GetStorySession?.saveStateNumber ?? SlugcatStats.Name.White);
            self.playerState = new PlayerState();
            self.bodyChunks = new[] { new BodyChunk(self, 0, Vector2.zero, 9f, 0.35f), new BodyChunk(self, 1, Vector2.zero, 8f, 0.35f) };
            self.graphicsModule = new PlayerGraphics(self);
        });

    public void setPupStatus(bool isPup) => playerState.isPup = isPup;
    public void Blink(int blink) => (graphicsModule as PlayerGraphics).blink = Math.Max((graphicsModule as PlayerGraphics).blink, blink);

    public void SuperHardSetPosition(Vector2 pos)
    {
        foreach (BodyChunk chunk in bodyChunks)
        {
            chunk.HardSetPosition(pos);
            chunk.vel = Vector2.zero;
        }
    }

    /// <summary>The game's rule, then what Fisobs makes it ask the object's registered properties.</summary>
    public ObjectGrabability Grabability(PhysicalObject obj)
    {
        ObjectGrabability grabability = obj is Creature ? ObjectGrabability.TwoHands : ObjectGrabability.OneHand;
        Fisobs.Properties.ItemProperties.Of(obj)?.Grabability(this, ref grabability);
        return grabability;
    }

    public bool IsObjectThrowable(PhysicalObject obj)
    {
        bool throwable = obj is Weapon;
        Fisobs.Properties.ItemProperties.Of(obj)?.Throwable(this, ref throwable);
        return throwable;
    }

    /// <summary>Throws what that hand holds: released, sent flying in the throw direction.</summary>
    public void ThrowObject(int grasp, bool eu) => On.Player.RunThrowObject(this, grasp, eu, (self, g, e) =>
    {
        PhysicalObject obj = self.grasps[g]?.grabbed;
        if (obj == null)
            return;
        self.ReleaseGrasp(g);
        obj.firstChunk.vel = new Vector2(self.ThrowDirection * 40f, 0f);
        if (obj is Weapon weapon)
            weapon.thrownBy = self;
        if (obj is Spear spear)
            self.ThrownSpear(spear);
    });

    public void ThrownSpear(Spear spear) => On.Player.RunThrownSpear(this, spear, (self, s) =>
    {
        s.spearDamageBonus = 1f;
        s.firstChunk.vel = new Vector2(self.ThrowDirection * 40f, 0f);
    });

    /// <summary>
    /// Every slugcat may eat any dead creature that isn't a player here, where the game lets only
    /// some slugcats eat meat.
    /// </summary>
    public bool CanEatMeat(Creature crit) => On.Player.RunCanEatMeat(this, crit, (self, c) => c.dead && !(c is Player));
}

public class GraphicsModule : IDrawable
{
    public PhysicalObject owner;
    public GraphicsModule(PhysicalObject owner) { this.owner = owner; }
    public virtual void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) { }
    public virtual void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) { }
    public virtual void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner) { }
}

public class SlugcatHand
{
    public Vector2 absoluteHuntPos;
}

public class PlayerGraphics : GraphicsModule
{
    /// <summary>The game's own body sprites: 0 is the body, 3 the head.</summary>
    public const int BodySprites = 12;
    public SlugcatHand[] hands = { new SlugcatHand(), new SlugcatHand() };
    public int blink;

    public PlayerGraphics(PhysicalObject ow) : base(ow) { }

    public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) => On.PlayerGraphics.RunInitiateSprites(this, sLeaser, rCam, (self, s, cam) =>
    {
        s.sprites = new FSprite[BodySprites];
        for (int i = 0; i < BodySprites; i++)
            s.sprites[i] = new FSprite("Futile_White");
        self.AddToContainer(s, cam, null);
    });

    public override void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner) => On.PlayerGraphics.RunAddToContainer(this, sLeaser, rCam, newContatiner, (self, s, cam, container) =>
    {
        container = container ?? cam.ReturnFContainer("Midground");
        foreach (FSprite sprite in s.sprites)
            container.AddChild(sprite);
    });

    public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) => On.PlayerGraphics.RunDrawSprites(this, sLeaser, rCam, timeStacker, camPos, (self, s, cam, t, cPos) =>
    {
        Vector2 body = Vector2.Lerp(self.owner.bodyChunks[0].lastPos, self.owner.bodyChunks[0].pos, t);
        Vector2 head = Vector2.Lerp(self.owner.bodyChunks[1].lastPos, self.owner.bodyChunks[1].pos, t);
        for (int i = 0; i < BodySprites; i++)
        {
            // Every sprite but the head is placed on the body chunk, where the game places each
            // body part by its own chunk or limb.
            s.sprites[i].SetPosition((i == 3 ? head : body) - cPos);
            s.sprites[i].rotation = Custom.AimFromOneVectorToAnother(body, head);
        }
    });
}

public struct RoomPalette
{
    public float darkness;
}

public class RoomCamera
{
    public class SpriteLeaser
    {
        public IDrawable drawableObject;
        public FSprite[] sprites;
        public bool deleteMeNextFrame;

        public SpriteLeaser(IDrawable obj, RoomCamera rCam)
        {
            drawableObject = obj;
            obj.InitiateSprites(this, rCam);
        }

        public void Update(float timeStacker, RoomCamera rCam, Vector2 camPos) => drawableObject.DrawSprites(this, rCam, timeStacker, camPos);

        public void CleanSpritesAndRemove()
        {
            deleteMeNextFrame = true;
            foreach (FSprite sprite in sprites)
                sprite.RemoveFromContainer();
        }
    }

    static readonly string[] layers = { "Shadows", "BackgroundShortcuts", "Background", "Midground", "Items", "Foreground", "ForegroundLights", "Shortcuts", "Water", "Bloom", "HUD", "HUD2" };
    readonly Dictionary<string, FContainer> containers = layers.ToDictionary(l => l, l => new FContainer());

    public RainWorldGame game;
    public Room room;
    public HUD.HUD hud;
    public Vector2 pos;
    public readonly List<SpriteLeaser> spriteLeasers = new List<SpriteLeaser>();
    public RoomPalette currentPalette;
    public int paletteA, paletteB;
    public float paletteBlend, effect_dayNight, effect_darkness, effect_desaturation;
    public bool dayNightNeedsRefresh;

    public RoomCamera(RainWorldGame game)
    {
        this.game = game;
        hud = new HUD.HUD();
    }

    public FContainer ReturnFContainer(string layerName) => containers[layerName];

    /// <summary>Shows a room: sprite leasers for what is in it, then the room is told it is viewed.</summary>
    public void MoveCamera(Room newRoom)
    {
        foreach (SpriteLeaser leaser in spriteLeasers)
            leaser.CleanSpritesAndRemove();
        spriteLeasers.Clear();
        room = newRoom;
        foreach (UpdatableAndDeletable obj in newRoom.updateList.ToList())
            NewObjectInRoom(obj);
        newRoom.NowViewed();
    }

    public void NewObjectInRoom(UpdatableAndDeletable obj)
    {
        if (obj is IDrawable drawable)
            spriteLeasers.Add(new SpriteLeaser(drawable, this));
        if (obj is PhysicalObject physicalObject && physicalObject.graphicsModule != null)
            spriteLeasers.Add(new SpriteLeaser(physicalObject.graphicsModule, this));
    }

    public void Update() => On.RoomCamera.RunUpdate(this, self => self.UpdateDayNightPalette());

    /// <summary>The game's own day-night blending isn't modelled: only the hook chain runs.</summary>
    public void UpdateDayNightPalette() => On.RoomCamera.RunUpdateDayNightPalette(this, self => { });

    /// <summary>
    /// Only stores the numbers, where the game loads those palettes and blends them.
    /// </summary>
    public void ChangeBothPalettes(int palA, int palB, float blend)
    {
        paletteA = palA;
        paletteB = palB;
        paletteBlend = blend;
    }

    /// <summary>
    /// Empty here, where the game applies the palette fade.
    /// </summary>
    public void ApplyFade() { }

    public void DrawUpdate(float timeStacker)
    {
        spriteLeasers.RemoveAll(l => l.deleteMeNextFrame);
        foreach (SpriteLeaser leaser in spriteLeasers.ToList())
            leaser.Update(timeStacker, this, pos);
        hud.Draw(timeStacker);
    }
}

public class GameSession
{
    public RainWorldGame game;
}

public class StoryGameSession : GameSession
{
    public SlugcatStats.Name saveStateNumber;
    public SaveState saveState;

    public StoryGameSession(SlugcatStats.Name saveStateNumber, RainWorldGame game, int cycleNumber)
    {
        this.game = game;
        this.saveStateNumber = saveStateNumber;
        saveState = new SaveState(saveStateNumber, game.rainWorld.progression) { cycleNumber = cycleNumber };
    }
}

public class ArenaGameSession : GameSession
{
    /// <summary>A controller with no input: it keeps the player still.</summary>
    public class PlayerStopController : Player.PlayerController { }
}

public class MiscWorldSaveData
{
    public bool EverMetMoon;
    public int SSaiConversationsHad;
}

public class DeathPersistentSaveData
{
    public bool redsDeath;
}

public class DreamsState
{
    public class DreamID : ExtEnum<DreamID>
    {
        public DreamID(string value, bool register = false) : base(value, register) { }
    }
}

public class SaveState
{
    public SlugcatStats.Name saveStateNumber;
    public int cycleNumber;
    public MiscWorldSaveData miscWorldSaveData = new MiscWorldSaveData();
    public DeathPersistentSaveData deathPersistentSaveData = new DeathPersistentSaveData();
    public PlayerProgression progression;
    public int cyclesAppended;
    public bool sessionEnded;

    public SaveState(SlugcatStats.Name saveStateNumber, PlayerProgression progression) { this.saveStateNumber = saveStateNumber; this.progression = progression; }
    /// <summary>
    /// Only counts the calls, where the game records the cycle in the save's statistics.
    /// </summary>
    public void AppendCycleToStatistics(Player player, StoryGameSession session, bool death, int playerIndex) => cyclesAppended++;
    /// <summary>
    /// Only sets a flag, where the game updates the save state with the cycle's outcome.
    /// </summary>
    public void SessionEnded(RainWorldGame game, bool survived, bool newMalnourished) => sessionEnded = true;

    /// <summary>Loads an object's save string; a type registered with Fisobs goes to that Fisob's Parse.</summary>
    public static AbstractPhysicalObject AbstractPhysicalObjectFromString(World world, string objString)
    {
        string[] p = Regex.Split(objString, "<oA>");
        EntityID id = EntityID.FromString(p[0]);
        var type = new AbstractPhysicalObject.AbstractObjectType(p[1]);
        WorldCoordinate pos = WorldCoordinate.FromString(p[2]);
        Fisobs.Items.Fisob fisob = Fisobs.Core.Content.Find(type);
        if (fisob != null)
            return fisob.Parse(world, new Fisobs.Core.EntitySaveData(type, id, pos, string.Join("<oA>", p.Skip(3))), null);
        // A type with no Fisob becomes a plain AbstractPhysicalObject, where the game builds its
        // own classes, such as AbstractSpear or AbstractCreature, from their save strings.
        return new AbstractPhysicalObject(world, type, null, pos, id);
    }
}

public class RainWorldGame
{
    public ProcessManager manager;
    public GameSession session;
    public World world;
    public RoomCamera[] cameras = new RoomCamera[0];
    public List<AbstractCreature> Players { get; } = new List<AbstractCreature>();
    int nextID;

    /// <summary>Host: a story game as that slugcat at that cycle; Start puts its player in a room.</summary>
    public RainWorldGame(ProcessManager manager, SlugcatStats.Name slugcat, int cycleNumber = 0)
    {
        this.manager = manager;
        manager.rainWorld.progression.PlayingAsSlugcat = slugcat;
        world = new World(this);
        session = new StoryGameSession(slugcat, this, cycleNumber);
    }

    public RainWorld rainWorld => manager.rainWorld;
    public StoryGameSession GetStorySession => session as StoryGameSession;
    public bool IsStorySession => session is StoryGameSession;
    public Player FirstRealizedPlayer => Players.Select(p => p.realizedCreature as Player).FirstOrDefault(p => p != null);
    public EntityID GetNewID() => new EntityID(-1, ++nextID);

    /// <summary>Puts the player in the room, realizes it and points one camera with its HUD at it.</summary>
    public Room Start(string roomName)
    {
        AbstractRoom abstractRoom = world.GetAbstractRoom(roomName);
        var player = new AbstractCreature(world, CreatureTemplate.Type.Slugcat, new WorldCoordinate(abstractRoom.index, 10, 10, -1), GetNewID());
        Players.Add(player);
        abstractRoom.AddEntity(player);
        Room room = abstractRoom.RealizeRoom();
        cameras = new[] { new RoomCamera(this) };
        cameras[0].MoveCamera(room);
        return room;
    }

    /// <summary>One frame: the realized rooms, then each camera (palette, HUD, sprite drawing).</summary>
    public void Update()
    {
        foreach (AbstractRoom abstractRoom in world.abstractRooms.Where(r => r.realizedRoom != null).ToList())
            abstractRoom.realizedRoom.Update();
        foreach (RoomCamera camera in cameras)
        {
            camera.Update();
            camera.hud.Update();
            camera.DrawUpdate(1f);
        }
    }
}

public class ShelterDoor : UpdatableAndDeletable
{
    public bool closing;
    public ShelterDoor(Room room) { this.room = room; }
    public void Close() => On.ShelterDoor.RunClose(this, self => self.closing = true);
}

public class BackgroundIllustration
{
    public float alpha = 1f;
}

public class RoofTopView : UpdatableAndDeletable
{
    public BackgroundIllustration daySky = new BackgroundIllustration();
    public BackgroundIllustration duskSky = new BackgroundIllustration();
    public Color atmosphereColor = new Color(0.16078432f, 0.23137255f, 0.31764707f);
    public RoofTopView(Room room) { this.room = room; }
    public override void Update(bool eu) => On.RoofTopView.RunUpdate(this, eu, (self, e) => { });
}

public class AboveCloudsView : UpdatableAndDeletable
{
    public class Lightning
    {
        public float intensityMultiplier = 1f;
    }

    public BackgroundIllustration daySky = new BackgroundIllustration();
    public BackgroundIllustration duskSky = new BackgroundIllustration();
    public BackgroundIllustration spireLights = new BackgroundIllustration();
    public Lightning pebblesLightning = new Lightning();
    public Color atmosphereColor = new Color(0.16078432f, 0.23137255f, 0.31764707f);
    public AboveCloudsView(Room room) { this.room = room; }
    public override void Update(bool eu) => On.AboveCloudsView.RunUpdate(this, eu, (self, e) => { });
}

public class LightSource : UpdatableAndDeletable
{
    public Vector2 pos;
    public float rad, alpha = 1f, affectedByPaletteDarkness;
    public Vector2? setPos;
    public float? setRad, setAlpha;
    public LightSource(Vector2 initPos, bool environmentalLight, Color color, UpdatableAndDeletable tiedToObject) { pos = initPos; }

    /// <summary>Takes up the position, radius and alpha set since the last frame.</summary>
    public override void Update(bool eu)
    {
        pos = setPos ?? pos;
        rad = setRad ?? rad;
        alpha = setAlpha ?? alpha;
        setPos = null;
        setRad = setAlpha = null;
    }
}

/// <summary>Effects here only live out their frames.</summary>
public class CosmeticSprite : UpdatableAndDeletable
{
    public int lifeTime;
    public override void Update(bool eu) { if (--lifeTime <= 0) Destroy(); }
}

public class Spark : CosmeticSprite
{
    public Spark(Vector2 pos, Vector2 vel, Color color, object lizard, int standardLifeTime, int exceptionalLifeTime) { lifeTime = standardLifeTime; }
}

public class ShockWave : CosmeticSprite
{
    public ShockWave(Vector2 pos, float size, float intensity, int lifeTime, bool highLayer) { this.lifeTime = lifeTime; }
}

public class Explosion
{
    public class ExplosionLight : CosmeticSprite
    {
        public ExplosionLight(Vector2 pos, float rad, float alpha, int lifeTime, Color lightColor) { this.lifeTime = lifeTime; }
    }
}

public interface IOwnAConversation
{
    RainWorld rainWorld { get; }
}

public class Conversation
{
    public class ID : ExtEnum<ID>
    {
        public ID(string value, bool register = false) : base(value, register) { }
    }

    public abstract class DialogueEvent
    {
        public Conversation owner;
        public bool activated;
        /// <summary>
        /// initialWait is ignored, so an event activates on its first update. In the game an event
        /// waits that many frames before it activates.
        /// </summary>
        protected DialogueEvent(Conversation owner, int initialWait) { this.owner = owner; }
        public virtual void Activate() { }
        public virtual void Update() { }
        public abstract bool IsOver { get; }
    }

    /// <summary>Puts its text in the dialog box when it comes to the front; over when the box has finished it.</summary>
    public class TextEvent : DialogueEvent
    {
        public string text;
        public int textLinger;
        public TextEvent(Conversation owner, int initialWait, string text, int textLinger) : base(owner, initialWait) { this.text = text; this.textLinger = textLinger; }
        public override void Activate() => owner.dialogBox.NewMessage(text, textLinger);
        public override bool IsOver => !owner.dialogBox.ShowingAMessage;
    }

    public IOwnAConversation interfaceOwner;
    public ID id;
    public HUD.DialogBox dialogBox;
    public List<DialogueEvent> events = new List<DialogueEvent>();

    public Conversation(IOwnAConversation interfaceOwner, ID id, HUD.DialogBox dialogBox)
    {
        this.interfaceOwner = interfaceOwner;
        this.id = id;
        this.dialogBox = dialogBox;
    }

    public string Translate(string s) => s;

    /// <summary>The game's own lines for a conversation id.</summary>
    internal void AddOwnLines()
    {
        // The game reads a conversation's lines from its text files by id. Here two generated
        // lines take their place.
        for (int i = 1; i <= 2; i++)
            events.Add(new TextEvent(this, 0, Translate(id.value + ", the game's line " + i), 0));
    }

    /// <summary>Takes the events in order, one at a time.</summary>
    public void Update()
    {
        if (events.Count == 0)
            return;
        DialogueEvent e = events[0];
        if (!e.activated)
        {
            e.activated = true;
            e.Activate();
        }
        e.Update();
        if (e.IsOver)
            events.RemoveAt(0);
    }
}

public class Oracle : PhysicalObject
{
    public OracleBehavior oracleBehavior;
    public Oracle() : base(null) { }

    public override void Update(bool eu)
    {
        base.Update(eu);
        oracleBehavior?.Update(eu);
    }
}

public class OracleBehavior : IOwnAConversation
{
    public Oracle oracle;
    public OracleBehavior(Oracle oracle) { this.oracle = oracle; oracle.oracleBehavior = this; }
    public RainWorld rainWorld => oracle.room.game.rainWorld;
    public virtual void Update(bool eu) { }
}

public class SSOracleBehavior : OracleBehavior
{
    public class ConversationBehavior { }

    public class PebblesConversation : Conversation
    {
        /// <summary>Holds the queue until the player has stood still for its frames.</summary>
        public class PauseAndWaitForStillEvent : DialogueEvent
        {
            public int pauseFrames, stillFrames;
            public PauseAndWaitForStillEvent(Conversation owner, ConversationBehavior convBehav, int pauseFrames) : base(owner, 0) { this.pauseFrames = pauseFrames; }

            public override void Update()
            {
                Player player = ((PebblesConversation)owner).owner.oracle.room.game.FirstRealizedPlayer;
                stillFrames = player != null && player.mainBodyChunk.vel.magnitude < 1f ? stillFrames + 1 : 0;
            }

            public override bool IsOver => stillFrames >= pauseFrames;
        }

        public SSOracleBehavior owner;
        public ConversationBehavior convBehav;

        public PebblesConversation(SSOracleBehavior owner, ConversationBehavior convBehav, ID id, HUD.DialogBox dialogBox) : base(owner, id, dialogBox)
        {
            this.owner = owner;
            this.convBehav = convBehav;
            AddEvents();
        }

        public void AddEvents() => On.SSOracleBehavior.PebblesConversation.RunAddEvents(this, self => self.AddOwnLines());
    }

    public ConversationBehavior convBehav = new ConversationBehavior();
    public PebblesConversation conversation;
    public SSOracleBehavior(Oracle oracle) : base(oracle) { }
    public override void Update(bool eu) => conversation?.Update();
}

public class SLOracleBehaviorHasMark : OracleBehavior
{
    public class MoonConversation : Conversation
    {
        public SLOracleBehaviorHasMark myBehavior;
        public object describeItem;

        public MoonConversation(ID id, SLOracleBehaviorHasMark myBehavior, HUD.DialogBox dialogBox) : base(myBehavior, id, dialogBox)
        {
            this.myBehavior = myBehavior;
            AddEvents();
        }

        public void AddEvents() => On.SLOracleBehaviorHasMark.MoonConversation.RunAddEvents(this, self => self.AddOwnLines());
    }

    public MoonConversation currentConversation;
    public SLOracleBehaviorHasMark(Oracle oracle) : base(oracle) { }
    public override void Update(bool eu) => currentConversation?.Update();
}

namespace RWCustom
{
    public static class Custom
    {
        public static Vector2 DegToVec(float ang) => new Vector2((float)Math.Sin(ang * Math.PI / 180.0), (float)Math.Cos(ang * Math.PI / 180.0));
        public static Vector2 RNV() => DegToVec(UnityEngine.Random.value * 360f);
        public static float AimFromOneVectorToAnother(Vector2 A, Vector2 B) => (float)(Math.Atan2(B.x - A.x, B.y - A.y) * 180.0 / Math.PI);
    }

    public struct IntVector2
    {
        public int x, y;
        public IntVector2(int x, int y) { this.x = x; this.y = y; }
    }
}

namespace MoreSlugcats
{
    public static class MoreSlugcatsEnums
    {
        public static class SlugcatStatsName
        {
            public static SlugcatStats.Name Rivulet = new SlugcatStats.Name("Rivulet", true);
        }
    }
}

namespace Music
{
    public class Song
    {
        public string name;
        public float volume = 1f;
        public Song(string name) { this.name = name; }
    }

    public class MusicPlayer
    {
        /// <summary>Null while no song is playing.</summary>
        public Song song;
        public bool fadingOutAllSongs;
        /// <summary>
        /// Sets a flag and ignores the time, so no song's volume changes, unlike in the game.
        /// </summary>
        public void FadeOutAllSongs(float seconds) => fadingOutAllSongs = true;
    }
}

namespace HUD
{
    public class HUD
    {
        public TextPrompt textPrompt;
        public DialogBox dialogBox;
        public List<HudPart> parts = new List<HudPart>();

        public HUD() { AddPart(textPrompt = new TextPrompt(this)); }

        public void AddPart(HudPart part) => parts.Add(part);

        public DialogBox InitDialogBox()
        {
            if (dialogBox == null)
                AddPart(dialogBox = new DialogBox(this));
            return dialogBox;
        }

        public void Update()
        {
            foreach (HudPart part in parts.ToList())
                part.Update();
        }

        public void Draw(float timeStacker)
        {
            foreach (HudPart part in parts.ToList())
                part.Draw(timeStacker);
        }
    }

    public class HudPart
    {
        public HUD hud;
        public HudPart(HUD hud) { this.hud = hud; }
        public virtual void Update() { }
        public virtual void Draw(float timeStacker) { }
    }

    /// <summary>Shows each message after its wait, for its time, then drops it.</summary>
    public class TextPrompt : HudPart
    {
        public class Message
        {
            public string text;
            public int wait, time;
            public bool shown;
        }

        public List<Message> messages = new List<Message>();
        public readonly List<string> shownTexts = new List<string>();
        public TextPrompt(HUD hud) : base(hud) { }

        /// <summary>
        /// darken and hideHud are ignored, where the game dims the screen or hides the HUD while
        /// the message shows.
        /// </summary>
        public void AddMessage(string text, int wait, int time, bool darken, bool hideHud) =>
            messages.Add(new Message { text = text, wait = wait, time = time });

        public override void Update()
        {
            if (messages.Count == 0)
                return;
            Message m = messages[0];
            if (m.wait > 0)
            {
                m.wait--;
                return;
            }
            if (!m.shown)
            {
                m.shown = true;
                shownTexts.Add(m.text);
                Console.WriteLine("[HUD prompt] " + m.text);
            }
            if (--m.time <= 0)
                messages.RemoveAt(0);
        }
    }

    /// <summary>Shows queued messages one at a time, each for its length plus its linger.</summary>
    public class DialogBox : HudPart
    {
        public class Message
        {
            public string text;
            public int lingerTime;
            public Color color;
            public bool shown;
        }

        public List<Message> messages = new List<Message>();
        public readonly List<Message> shownMessages = new List<Message>();
        public Color currentColor = Color.white;
        public DialogBox(HUD hud) : base(hud) { }
        public bool ShowingAMessage => messages.Count > 0;

        public void NewMessage(string text, int extraLinger) =>
            messages.Add(new Message { text = text, lingerTime = text.Length + extraLinger });

        public override void Update()
        {
            if (messages.Count == 0)
                return;
            Message m = messages[0];
            if (!m.shown)
            {
                m.shown = true;
                m.color = currentColor;
                shownMessages.Add(m);
                Console.WriteLine("[HUD dialog] " + m.text);
            }
            if (--m.lingerTime <= 0)
                messages.RemoveAt(0);
        }
    }
}

namespace Menu.Remix
{
    /// <summary>The game's Remix menu, plainly: it opens a mod's registered interface and applies its values.</summary>
    public static class ConfigMenu
    {
        public static OptionInterface Open(string modID)
        {
            OptionInterface oi = MachineConnector.GetRegisteredOI(modID);
            oi.Initialize();
            return oi;
        }

        public static void Apply(OptionInterface oi)
        {
            foreach (var box in oi.Tabs.SelectMany(t => t.items).OfType<MixedUI.OpCheckBox>())
                box.cfgEntry.Value = box.GetValueBool();
        }
    }
}

namespace Menu.Remix.MixedUI
{
    public delegate void OnValueChangeHandler(UIconfig config, string value, string oldValue);

    public class BumpBehaviour
    {
        public UIelement owner;
        public BumpBehaviour(UIelement owner) { this.owner = owner; }
    }

    public abstract class UIelement
    {
        public Vector2 pos;
        public string description = "";
        public BumpBehaviour bumpBehav;
        protected UIelement(Vector2 pos) { this.pos = pos; }
        public float PosY => pos.y;
    }

    public abstract class UIconfig : UIelement
    {
        public string value;
        public bool greyedOut;
        protected UIconfig(Vector2 pos) : base(pos) { bumpBehav = new BumpBehaviour(this); }
    }

    public class OpCheckBox : UIconfig
    {
        public Configurable<bool> cfgEntry;
        public event OnValueChangeHandler OnValueChanged;

        public OpCheckBox(Configurable<bool> config, Vector2 pos) : base(pos)
        {
            cfgEntry = config;
            SetValueBool(config.Value);
        }

        public bool GetValueBool() => value == "true";
        public void SetValueBool(bool value) => this.value = value ? "true" : "false";

        /// <summary>A player's click: a box that isn't greyed out flips its value.</summary>
        public void Click()
        {
            if (greyedOut)
                return;
            string oldValue = value;
            SetValueBool(!GetValueBool());
            OnValueChanged?.Invoke(this, value, oldValue);
        }
    }

    public class OpLabel : UIelement
    {
        public string text;
        public OpLabel(float posX, float posY, string text = "", bool bigText = false) : base(new Vector2(posX, posY)) { this.text = text; }
    }

    public class OpTab
    {
        public readonly List<UIelement> items = new List<UIelement>();
        public OpTab(OptionInterface owner, string name = "") { }
        public void AddItems(params UIelement[] items) => this.items.AddRange(items);
    }
}
