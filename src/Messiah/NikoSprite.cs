/*
 * Adds five accessory sprites to the player's sprite array for players that NikoCWT marks
 * IsYourSlugcat, and positions them each frame. InitiateSprites grows the array by five after the
 * original runs, then calls AddToContainer again. The hooked AddToContainer moves the five into
 * Midground and puts the two scarf tails behind sprite 0. All three hooks find the extras by
 * offset from the end of the array, so they depend on this order: tail, tail, scarf, whiskers,
 * hat.
 */
using System;
using RWCustom;
using UnityEngine;

namespace Messiah
{
    public class NikoSprite
    {
        public static void Hook()
        {
            On.PlayerGraphics.InitiateSprites += PlayerGraphics_InitiateSprites;
            On.PlayerGraphics.DrawSprites += PlayerGraphics_DrawSprites;
            On.PlayerGraphics.AddToContainer += PlayerGraphics_AddToContainer;
        }

        private static void PlayerGraphics_AddToContainer(On.PlayerGraphics.orig_AddToContainer orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
        {
            orig(self, sLeaser, rCam, newContatiner);

            Player ow = (self.owner as Player);

            FContainer fcontainer = rCam.ReturnFContainer("Foreground");
            FContainer fcontainer2 = rCam.ReturnFContainer("Midground");

            // This check must match the one in InitiateSprites. Only those players get the five
            // extra sprites, so for anyone else these end offsets would point at ordinary player
            // sprites.
            if (The_Messiah.NikoHooks.NikoCWT.GetCat(ow).IsYourSlugcat)
            {
                FSprite ScarfSprite = sLeaser.sprites[sLeaser.sprites.Length - 3];
                FSprite WiskersSprite = sLeaser.sprites[sLeaser.sprites.Length - 2];
                FSprite HatSprite = sLeaser.sprites[sLeaser.sprites.Length - 1];
                FSprite ScarfSprite1 = sLeaser.sprites[sLeaser.sprites.Length - 5];
                FSprite ScarfSprite2 = sLeaser.sprites[sLeaser.sprites.Length - 4];

                // Each sprite is removed from Foreground and added to Midground. AddChild puts it
                // on top of that container, so the add order stacks tails, then scarf, whiskers
                // and finally the hat uppermost.
                fcontainer.RemoveChild(ScarfSprite2);
                fcontainer2.AddChild(ScarfSprite2);

                fcontainer.RemoveChild(ScarfSprite1);
                fcontainer2.AddChild(ScarfSprite1);

                fcontainer.RemoveChild(ScarfSprite);
                fcontainer2.AddChild(ScarfSprite);
                fcontainer.RemoveChild(WiskersSprite);
                fcontainer2.AddChild(WiskersSprite);
                fcontainer.RemoveChild(HatSprite);
                fcontainer2.AddChild(HatSprite);


                // Placing the tails behind sprite 0 makes them draw under the body sprite.
                ScarfSprite1.MoveBehindOtherNode(sLeaser.sprites[0]);
                ScarfSprite2.MoveBehindOtherNode(sLeaser.sprites[0]);
            }
        }

        private static void PlayerGraphics_DrawSprites(On.PlayerGraphics.orig_DrawSprites orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, UnityEngine.Vector2 camPos)
        {
            // The original draw runs first, so sprites 0 and 3 already hold this frame's position
            // and rotation for the extras to copy.
            orig(self, sLeaser, rCam, timeStacker, camPos);
            Player ow = (self.owner as Player);

            if (The_Messiah.NikoHooks.NikoCWT.GetCat(ow).IsYourSlugcat)
            {
                // Sprites
                FSprite baseSprite = sLeaser.sprites[3];
                FSprite baseSprite2 = sLeaser.sprites[0];

                FSprite HatSprite = sLeaser.sprites[sLeaser.sprites.Length - 1];
                FSprite ScarfSprite = sLeaser.sprites[sLeaser.sprites.Length - 3];
                FSprite WiskersSprite = sLeaser.sprites[sLeaser.sprites.Length - 2];

                FSprite ScarfSprite1 = sLeaser.sprites[sLeaser.sprites.Length - 5];
                FSprite ScarfSprite2 = sLeaser.sprites[sLeaser.sprites.Length - 4];

                // More sprite stuff
                float target = Custom.AimFromOneVectorToAnother(default, ow.mainBodyChunk.vel) - baseSprite2.rotation;
                // Target is the velocity angle minus body rotation. Each frame a tail moves 20% of
                // the way toward it, then is pushed 3 the other way. A tail settles where 0.2 ×
                // gap = 3, i.e. 15 below target for the first and 15 above for the second.
                float lerpSpeed = 0.2f;
                float tailSpread = 3f;

                // Hat
                HatSprite.SetPosition(baseSprite.GetPosition());
                // While crawling, the hat is turned 105 off the sprite 3 rotation, with the sign
                // set by ThrowDirection, e.g. -105 when it is 1.
                if (ow.bodyMode == Player.BodyModeIndex.Crawl)
                {
                    HatSprite.rotation = baseSprite.rotation - 105 * ow.ThrowDirection;
                }
                else
                {
                    HatSprite.rotation = baseSprite.rotation;
                }
                // Colors are set to white each frame, which overrides any tint from the original
                // draw.
                HatSprite.color = Color.white;

                // Whiskers
                WiskersSprite.SetPosition(baseSprite.GetPosition());
                WiskersSprite.color = Color.white;

                // Scarf
                ScarfSprite.SetPosition(baseSprite2.GetPosition());
                // The scarf follows body sprite 0 and must be placed before the tails, which start
                // from the scarf's position.
                ScarfSprite.rotation = baseSprite2.rotation;
                ScarfSprite.color = Color.white;

                ScarfSprite1.SetPosition(ScarfSprite.GetPosition());
                ScarfSprite1.rotation = Mathf.LerpAngle(ScarfSprite1.rotation, target, lerpSpeed) - tailSpread;
                ScarfSprite1.color = Color.white;

                ScarfSprite2.SetPosition(ScarfSprite.GetPosition());
                ScarfSprite2.rotation = Mathf.LerpAngle(ScarfSprite2.rotation, target, lerpSpeed) + tailSpread;
                ScarfSprite2.color = Color.white;
            }
        }

        private static void PlayerGraphics_InitiateSprites(On.PlayerGraphics.orig_InitiateSprites orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            // The original builds the base sprites first; the five extras are added after them.
            orig(self, sLeaser, rCam);

            Player ow = (self.owner as Player);

            if (The_Messiah.NikoHooks.NikoCWT.GetCat(ow).IsYourSlugcat)
            {
                Plugin.Log.LogInfo("Loading Sprites");

                // Array.Resize keeps the existing sprites and adds five empty slots at the end,
                // which are filled below.
                Array.Resize(ref sLeaser.sprites, sLeaser.sprites.Length + 5);
                Plugin.Log.LogInfo("Current Length of sprites: " + sLeaser.sprites.Length.ToString());

                sLeaser.sprites[sLeaser.sprites.Length - 5] = new FSprite("ScarfTail");
                sLeaser.sprites[sLeaser.sprites.Length - 5].scale = 1;
                // anchorY 1 pins each tail at its top edge, so it hangs from the scarf's point as
                // it rotates.
                sLeaser.sprites[sLeaser.sprites.Length - 5].anchorY = 1;

                sLeaser.sprites[sLeaser.sprites.Length - 4] = new FSprite("ScarfTail");
                sLeaser.sprites[sLeaser.sprites.Length - 4].scale = 1;
                sLeaser.sprites[sLeaser.sprites.Length - 4].anchorY = 1;

                sLeaser.sprites[sLeaser.sprites.Length - 3] = new FSprite("NekoScarf");
                sLeaser.sprites[sLeaser.sprites.Length - 3].scale = 0.45f;
                // Setting scale sets both axes, and scaleY then flattens the scarf to 0.45 / 1.75
                // ≈ 0.257. Reversing these two lines would undo the flattening.
                sLeaser.sprites[sLeaser.sprites.Length - 3].scaleY = 0.45f / 1.75f;
                sLeaser.sprites[sLeaser.sprites.Length - 3].anchorY = 1;


                sLeaser.sprites[sLeaser.sprites.Length - 2] = new FSprite("NekoWiskers");
                sLeaser.sprites[sLeaser.sprites.Length - 2].scale = 0.4f;
                // Same override order as the scarf: whiskers end up 0.6 wide and 0.4 tall.
                sLeaser.sprites[sLeaser.sprites.Length - 2].scaleX = 0.4f * 1.5f;

                sLeaser.sprites[sLeaser.sprites.Length - 1] = new FSprite("NekoHat");
                sLeaser.sprites[sLeaser.sprites.Length - 1].scale = 0.5f;
                sLeaser.sprites[sLeaser.sprites.Length - 1].anchorY = -0.0035f;


                // The original AddToContainer ran before the extras existed. Calling it again
                // through the hook chain places the new sprites into containers.
                self.AddToContainer(sLeaser, rCam, null);
            }
        }
    }
}
