/*
 * A HUD part that lays out a list of inventory icon sprites in a row starting at (80, 20),
 * repositioning them on every Draw.
 */
using System.Collections.Generic;
using Menu;
using RWCustom;
using System.Runtime.CompilerServices;
using UnityEngine;
using The_Messiah;
using Random = UnityEngine.Random;

namespace The_Messiah.NikoHooks
{
    public class NikoInventoryHUD : HUD.HudPart
    {
        /// <summary>
        /// Draw only repositions these sprites; it does not create, add or remove them.
        /// </summary>
        public List<FSprite> InventorySymbols;
        public FContainer HUDfContainer;
        public Vector2 lastpos;
        public Vector2 pos = new Vector2(0, 0);
        public NikoInventoryHUD(HUD.HUD hud, FContainer fContainer) : base(hud)
        {
            pos = new Vector2(80, 20);
            lastpos = pos;
            HUDfContainer = fContainer;
            InventorySymbols = new List<FSprite>();
        }

        public override void Draw(float timeStacker)
        {
            base.Draw(timeStacker);
            for(int i = 0; i < InventorySymbols.Count; i++) 
            {
                var symbol = InventorySymbols[i];
                // Icons are spaced 20 units apart along x from pos, e.g. the third icon (i = 2) sits
                // at pos + (40, 0).
                symbol.SetPosition(pos + new Vector2(20*i, 0));
            }
        }
    }
}
