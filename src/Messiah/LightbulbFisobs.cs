/*
 * Registers the bulb with Fisobs. It holds the shared object type, a sandbox icon, a parser that
 * rebuilds the abstract bulb from saved position and ID, and one shared properties instance for
 * every bulb.
 */
using System;
using UnityEngine;
using Fisobs.Core;
using RWCustom;
using Fisobs.Properties;
using Fisobs.Sandbox;

namespace Messiah
{
    internal sealed class LightbulbFisobs : Fisobs.Items.Fisob
    {
        public LightbulbFisobs() : base(AbstrLightbulb)
        {
            Icon = new SimpleIcon("Symbol_HellSpear", Color.white);
        }

        public override AbstractPhysicalObject Parse(World world, EntitySaveData saveData, SandboxUnlock? unlock)
        {
            string[] p = saveData.CustomData.Split(';');
            if (p.Length < 5)
            {
                p = new string[5];
            }
            // Only the saved position and entity ID carry over into the rebuilt bulb.
            LightbulbAbstract abstractLightbulb = new LightbulbAbstract(world, saveData.Pos, saveData.ID);

            return abstractLightbulb;
        }

        /// <summary>
        /// Passing true registers this object type entry when the static field is first set up.
        /// </summary>
        public static readonly AbstractPhysicalObject.AbstractObjectType AbstrLightbulb = new AbstractPhysicalObject.AbstractObjectType("Lightbulb", true);
        private static readonly LightbulbPropteries properties = new LightbulbPropteries();

        public override ItemProperties Properties(PhysicalObject forObject)
        {
            return properties;
        }
    }
}
