/*
 * Timed intro cutscene driven by a frame counter. It grabs the first player and moves them to
 * (-40, 0). At a fixed point it then makes sparks, drops a spear there, snaps and stuns the
 * player, and spawns a lightbulb that is breakable only later. Finally it shows three tutorial
 * prompts, which are skipped if Plugin.LightBulbTutorial is already set. If a marker file exists,
 * construction shows an error box and quits the application.
 */
using System;
using System.Linq;
using System.IO;
using UnityEngine;
using RWCustom;
using Messiah;

namespace The_Messiah.NikoRoomScripts
{
    sealed class LightBulbTutorial : UpdatableAndDeletable
    {
        private Lightbulb lightbulb;
        private Player player;
        public int message;
        /// <summary>
        /// Fixed room position where the spear, player, lightbulb and all effects are placed.
        /// </summary>
        Vector2 plrOrignalPos = new Vector2(250, 450);
        /// <summary>
        /// Frame counter incremented at the end of Update; all stages key off it, counting from the
        /// first Update, not from when the player is found.
        /// </summary>
        public int timer = 0;

        public LightBulbTutorial()
        {
            // Checked only once, at construction; the path is relative to the process working
            // directory.
            if (File.Exists("RainWorld_Data" + Path.DirectorySeparatorChar + "oneshotdeath.oneshot"))
            {
                NativeWinAlert.Error("You've killed Niko.", "");
                Application.Quit();
            }
        }


        public override void Update(bool eu)
        {
            base.Update(eu);

            if (player != null)
            {
                // Frames 176 to 224 each add a sound and a yellow spark at the fixed point.
                if (timer > 175 && timer < 225)
                {
                    player.room.PlaySound(SoundID.Spear_Bounce_Off_Creauture_Shell, 0f, 1f, 8f);
                    player.room.AddObject(new Spark(plrOrignalPos, Custom.RNV() * 10f, Color.yellow, null, 15, 45));
                }

                // Frame 226: a spear is placed at the fixed point, and the player is snapped
                // there, thrown downward with a small random sideways velocity, and stunned with
                // Stun(200).
                if (timer == 226)
                {

                    AbstractSpear abstractSpear = new AbstractSpear(room.world, null, room.GetWorldCoordinate(plrOrignalPos), room.game.GetNewID(), false);
                    room.abstractRoom.AddEntity(abstractSpear);
                    abstractSpear.RealizeInRoom();

                    abstractSpear.realizedObject.firstChunk.HardSetPosition(plrOrignalPos);

                    player.SuperHardSetPosition(plrOrignalPos);

                    for (int i = 0; i < player.bodyChunks.Length; i++)
                    {
                        player.bodyChunks[i].vel = new Vector2(Custom.RNV().x * 3.5f, -8f);
                    }
                    player.Stun(200);

                    player.room.ScreenMovement(null, Vector2.zero, 2.15f);
                    player.room.PlaySound(SoundID.SS_AI_Give_The_Mark_Boom, 0, 1f, 0.25f);
                    room.AddObject(new ShockWave(plrOrignalPos, 890, 250, 350, true));
                    room.AddObject(new Explosion.ExplosionLight(plrOrignalPos, 890, 1, 300, new Color(1, 0.05f, 0.085f)));
                }

                // Frame 325: the lightbulb is spawned with canBreak off, so it cannot break until
                // frame 400, when canBreak is set back on.
                if (timer == 325)
                {

                    AbstractPhysicalObject lightbulb_a = new LightbulbAbstract(room.world, room.GetWorldCoordinate(plrOrignalPos), room.game.GetNewID());
                    room.abstractRoom.AddEntity(lightbulb_a);
                    lightbulb_a.RealizeInRoom();
                    player.room.ScreenMovement(null, Vector2.zero, 0.85f);

                    player.room.PlaySound(SoundID.SS_AI_Give_The_Mark_Boom, 0, 1f, 3.25f);

                    lightbulb_a.realizedObject.firstChunk.pos = plrOrignalPos;
                    lightbulb_a.realizedObject.firstChunk.vel = Custom.RNV();

                    (lightbulb_a.realizedObject as Lightbulb).canBreak = false;

                    lightbulb = lightbulb_a.realizedObject as Lightbulb;
                    // Starts at half brightness, e.g. a lightRadMax of 350 gives 175.
                    lightbulb.lightRad = lightbulb.lightRadMax / 2;


                    for (int i = 0; i < 12; i++)
                    {
                        player.room.AddObject(new Spark(plrOrignalPos, Custom.RNV() * 10f, Color.white, null, 50, 100));
                    }
                    for (int i = 0; i < 12; i++)
                    {
                        player.room.AddObject(new Spark(plrOrignalPos, Custom.RNV() * 10f, Color.yellow, null, 50, 100));
                    }

                    for (int i = 0; i < 12; i++)
                    {
                        player.room.AddObject(new Spark(plrOrignalPos, Custom.RNV() * 10f, Color.red, null, 50, 100));
                    }
                }


                // lightbulb is assigned only at frame 325, so this step depends on the player
                // having been found by then.
                if (timer == 325 + 75)
                {

                    lightbulb.canBreak = true;
                }
            }

            // Only the first player is used; it is captured once and stays stored even if it later
            // leaves the room.
            if (player == null && room.game.Players.Count > 0 && room.game.Players[0].realizedCreature != null)
            {
                player = room.game.Players[0].realizedCreature as Player;
                player.SuperHardSetPosition(new Vector2(-40, 0));
            }

            // Prompts are added only while the player is in this room and the prompt queue is
            // empty, so each message waits for the previous one to finish.
            if (player != null && player.room == room && room.game.cameras[0].hud != null && room.game.cameras[0].hud.textPrompt.messages.Count < 1)
            {
                // Starts after frame 450, which is 50 frames after the lightbulb becomes
                // breakable.
                if (timer > 125f + 325f && !Plugin.LightBulbTutorial)
                {
                    // The return after each of the first two messages also skips the timer
                    // increment for that frame.
                    if (message == 0)
                    {
                        room.game.cameras[0].hud.textPrompt.AddMessage(player.room.game.manager.rainWorld.inGameTranslator.Translate("You're not a strong fighter, only fight when you need to."), 120, 200, true, true);
                        message++;
                        return;
                    }
                    else if (message == 1)
                    {
                        room.game.cameras[0].hud.textPrompt.AddMessage(player.room.game.manager.rainWorld.inGameTranslator.Translate("Your goal is to find someone to get you out of this."), 0, 160, true, true);
                        message++;
                        return;
                    }
                    else
                    {
                        room.game.cameras[0].hud.textPrompt.AddMessage(player.room.game.manager.rainWorld.inGameTranslator.Translate("Your lightbulb is very fragile, don't be too reckless."), 0, 160, true, true);

                        // Set before Destroy, so the prompts are not shown again while the flag
                        // holds.
                        Plugin.LightBulbTutorial = true;

                        Destroy();
                    }
                }
            }

            timer++;
        }
    }
}
