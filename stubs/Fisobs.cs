// Stand-in for Fisobs, the item/creature registration library: a registry of Fisobs by object
// type, the save data handed to Parse, and the item properties the game asks for an object. Only
// what the plug-in and the game's part here need.
using System.Collections.Generic;
using UnityEngine;

namespace Fisobs.Core
{
    public static class Content
    {
        static readonly Dictionary<string, Fisobs.Items.Fisob> fisobs = new Dictionary<string, Fisobs.Items.Fisob>();

        public static void Register(params Fisobs.Items.Fisob[] content)
        {
            foreach (var fisob in content)
                fisobs[fisob.Type.value] = fisob;
        }

        /// <summary>The registered Fisob for an object type (by its name), or null.</summary>
        public static Fisobs.Items.Fisob Find(AbstractPhysicalObject.AbstractObjectType type) =>
            type != null && fisobs.TryGetValue(type.value, out var f) ? f : null;
    }

    public struct EntitySaveData
    {
        public EntityID ID;
        public WorldCoordinate Pos;
        public string CustomData;

        public EntitySaveData(AbstractPhysicalObject.AbstractObjectType type, EntityID id, WorldCoordinate pos, string customData)
        {
            ID = id;
            Pos = pos;
            CustomData = customData ?? "";
        }
    }

    public abstract class Icon { }

    public class SimpleIcon : Icon
    {
        public SimpleIcon(string elementName, Color color) { }
    }
}

namespace Fisobs.Sandbox
{
    public struct SandboxUnlock { }
}

namespace Fisobs.Items
{
    public abstract class Fisob
    {
        public AbstractPhysicalObject.AbstractObjectType Type { get; }
        public Fisobs.Core.Icon Icon { get; set; }
        protected Fisob(AbstractPhysicalObject.AbstractObjectType type) { Type = type; }
        public abstract AbstractPhysicalObject Parse(World world, Fisobs.Core.EntitySaveData saveData, Fisobs.Sandbox.SandboxUnlock? unlock);
        public virtual Fisobs.Properties.ItemProperties Properties(PhysicalObject forObject) => null;
    }
}

namespace Fisobs.Properties
{
    public abstract class ItemProperties
    {
        public virtual void Throwable(Player player, ref bool throwable) { }
        public virtual void ScavCollectScore(Scavenger scavenger, ref int score) { }
        public virtual void ScavWeaponPickupScore(Scavenger scav, ref int score) { }
        public virtual void ScavWeaponUseScore(Scavenger scav, ref int score) { }
        public virtual void LethalWeapon(Scavenger scav, ref bool lethal) { }
        public virtual void Grabability(Player player, ref Player.ObjectGrabability grabability) { }

        /// <summary>What Fisobs makes the game ask: the registered Fisob's properties for this object, or null.</summary>
        public static ItemProperties Of(PhysicalObject obj) =>
            Fisobs.Core.Content.Find(obj?.abstractPhysicalObject?.type)?.Properties(obj);
    }
}
