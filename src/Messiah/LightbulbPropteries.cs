/*
 * Sets how players and scavengers treat the bulb. Players cannot throw it; they hold it in one
 * hand with LightbulbDiff on, or can only drag it with that option off. Scavengers score it 40 to
 * collect, 15 to pick up as a weapon and -1 to use, and it is marked non-lethal.
 */
using Fisobs.Core;
using Fisobs.Properties;

namespace Messiah
{
    internal sealed class LightbulbPropteries : ItemProperties
    {
        public override void Throwable(Player player, ref bool throwable)
        {
            throwable = false;
        }

        public override void ScavCollectScore(Scavenger scavenger, ref int score)
        {
            score = 40;
        }

        public override void ScavWeaponPickupScore(Scavenger scav, ref int score)
        {
            score = 15;
        }

        public override void LethalWeapon(Scavenger scav, ref bool lethal)
        {
            lethal = false;
        }

        public override void ScavWeaponUseScore(Scavenger scav, ref int score)
        {
            score = -1;
        }

        public override void Grabability(Player player, ref Player.ObjectGrabability grabability)
        {
            if (The_Messiah.NikoHooks.NikoOptions.LightbulbDiff.Value)
                grabability = Player.ObjectGrabability.OneHand;
            else
                grabability = Player.ObjectGrabability.Drag;
        }
    }
}
