/*
 * The abstract form of the bulb, using the LightbulbFisobs.AbstrLightbulb type. Realize builds a
 * Lightbulb body only when the base call left none.
 */
using UnityEngine;
using Fisobs.Core;
using RWCustom;
using Fisobs.Properties;
using Fisobs.Sandbox;

namespace Messiah
{
	internal sealed class LightbulbAbstract : AbstractPhysicalObject
	{
		public LightbulbAbstract(World world, WorldCoordinate pos, EntityID ID)
			: base(world, LightbulbFisobs.AbstrLightbulb, null, pos, ID)
		{
		}

        public override void Realize()
        {
            base.Realize();
            if (realizedObject == null)
				realizedObject = new Lightbulb(this, world);
        }
    }
}
