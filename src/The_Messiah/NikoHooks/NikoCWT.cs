/*
 * Attaches per-player inventory state to each Player through a ConditionalWeakTable, created with
 * defaults (five slots, closed, index 0) on the first GetCat call and dropped when the Player is
 * collected.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace The_Messiah.NikoHooks
{
    public static class NikoCWT
    {
        public class NikoSlugcat {
            public bool IsYourSlugcat;
            public List<AbstractPhysicalObject> Inventory;
            public int MaxInventorySlots;
            public bool InvOpened;
            public int InventoryIndex;
            public float LastInvKeyPressed;

            public NikoSlugcat()
            {
                IsYourSlugcat = false;
                Inventory = new List<AbstractPhysicalObject>();
                MaxInventorySlots = 5;
                InvOpened = false;
                LastInvKeyPressed = 0f;
                InventoryIndex = 0;
            }
        }


        static readonly ConditionalWeakTable<Player, NikoSlugcat> CWT =
            new ConditionalWeakTable<Player, NikoSlugcat>();

        /// <summary>
        /// Every call for the same Player returns the same instance, so changes made through it
        /// persist.
        /// </summary>
        public static NikoSlugcat GetCat(this Player player) =>
            CWT.GetValue(player, _ => new NikoSlugcat());
    }
}
