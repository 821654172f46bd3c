/*
 * A one-chunk item that glows while a Messiah player holds it and breaks on a hard landing, on any
 * collision through HitSomething, or when it drops below y -200. Update raises lightRad by one per
 * tick up to lightRadMax while such a player holds it, and lowers it otherwise. That value sets
 * both the LightSource radius and the alpha of the glow sprites in DrawSprites. Shatter sets
 * broken: Update then destroys the light and DrawSprites shows only the broken sprite. In a
 * Messiah story session, Shatter also ends the run, either by wiping the save and letting
 * brokenTime count up to a quit, or by sending the game to the statistics screen.
 */
using RWCustom;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Messiah
{
	class Lightbulb : Weapon
	{
        /// <summary>
        /// Made lazily in Update while intact. It is set to null when deleted or left in another
        /// room, so the next tick builds a new one in the current room.
        /// </summary>
        public LightSource lightSource;

        /// <summary>
        /// Moves by one per Update, so going from 0 to the 350 maximum takes 350 ticks of being
        /// held.
        /// </summary>
        public int lightRad = 0;
        public int lightRadMax = 350;

        /// <summary>
        /// Shatter does nothing while this is false. No shown code sets broken back to false once
        /// it is set.
        /// </summary>
        public bool canBreak = true;
        public bool broken = false;
        /// <summary>
        /// Counts Update ticks after breaking, only in a Messiah session with TrueOneshotDeath on;
        /// the switch in Update acts at 75, 135, 160 and 200.
        /// </summary>
        public int brokenTime = 0;

        public Lightbulb(LightbulbAbstract abstr, World world) : base(abstr, world)
		{
            // A single body chunk of radius 1.5 and mass 0.075.
            var mass = 0.075f;
            // One offset per chunk. With one entry there is one chunk, and all offsets are zero.
            var bulbslength = new List<Vector2>
            {
				new Vector2(0f, 0f),
			};

            base.bodyChunks = new BodyChunk[bulbslength.Count];
            for (int i = 0; i < base.bodyChunks.Length; i++)
            {
                base.bodyChunks[i] = new BodyChunk(this, i, new Vector2(0f, 0f), 0f, 0f);
            }
            base.bodyChunks[0].rad = 1.5f;
            base.bodyChunks[0].mass = mass;

            // One connection per chunk pair, n(n-1)/2. With one chunk this is 0, so the array is
            // empty and the loops add nothing.
            bodyChunkConnections = new PhysicalObject.BodyChunkConnection[base.bodyChunks.Length * (base.bodyChunks.Length - 1) / 2];
            int length = 0;
            for (int j = 0; j < base.bodyChunks.Length; j++)
            {
                for (int k = j + 1; k < base.bodyChunks.Length; k++)
                {
                    // The rest length is the distance between the two chunks' offsets.
                    bodyChunkConnections[length] = new PhysicalObject.BodyChunkConnection(base.bodyChunks[j], base.bodyChunks[k], Vector2.Distance(bulbslength[j], bulbslength[k]), PhysicalObject.BodyChunkConnection.Type.Normal, 0.5f, -1f);
                    length++;
                }
            }
            base.airFriction = 0.999f;
            base.gravity = 1;
            base.bounce = 0.1f;
            base.surfaceFriction = 0.25f;
            base.collisionLayer = 1;
            base.waterFriction = 0.92f;
            base.buoyancy = 0.4f;
            base.GoThroughFloors = false;
            base.CollideWithObjects = false;
        }

        public void Shatter()
        {
            // Returning early once broken stops repeated hits from running the ending or the
            // effects again.
            if (!this.canBreak || this.broken)
            {
                return;
            }
            // The ending branches run only when the story session's slugcat is Messiah; other
            // sessions get only the sound and sparks below.
            if (this.room.game.GetStorySession.saveStateNumber.value == The_Messiah.NikoEnums.Messiah)
            {
                // This path wipes the save slot, may write a marker file, and fades to black with
                // a very long fade time. The game keeps running, and the brokenTime counter in
                // Update finishes the ending.
                if (The_Messiah.NikoHooks.NikoOptions.TrueOneshotDeath.Value == true)
                {
                    this.room.game.GetStorySession.saveState.progression.WipeSaveState(this.room.game.GetStorySession.saveStateNumber);
                    if (The_Messiah.NikoHooks.NikoOptions.Oneshot.Value == true)
                    {
                        // Creates or truncates an empty file in RainWorld_Data. Dispose closes the
                        // handle right away, so only the file's existence carries meaning.
                        System.IO.File.CreateText(String.Concat("RainWorld_Data", System.IO.Path.DirectorySeparatorChar.ToString(), "oneshotdeath.oneshot")).Dispose();
                    }
                    this.room.game.manager.fadeToBlack = 1f;
                    this.room.game.manager.blackFadeTime = 100000f;
                    this.room.game.manager.InitFadeSprite();
                } else
                {
                    // Kills each realized non-player creature in the room. The null-conditional
                    // skips creatures that have no realized body.
                    for (int i = 0; i < this.room.abstractRoom.creatures.Count; i++)
                    {
                        if (!(room.abstractRoom.creatures[i].realizedCreature is Player))
                        {
                            room.abstractRoom.creatures[i].realizedCreature?.Die();
                        }
                    }
                    Music.MusicPlayer musicPlayer = this.room.game.manager.musicPlayer;
                    if (musicPlayer != null)
                    {
                        musicPlayer.FadeOutAllSongs(20f);
                    }
                    // Adds this cycle to the statistics, sets redsDeath and saves world state and
                    // progression. It then asks to switch to the Statistics screen, passing 6.5,
                    // and wipes the save slot after that save.
                    Player player = this.room.game.FirstRealizedPlayer;
                    StoryGameSession session = this.room.game.GetStorySession;
                    session.saveState.AppendCycleToStatistics(player, session, true, 0);
                    session.saveState.deathPersistentSaveData.redsDeath = true;
                    this.room.game.manager.rainWorld.progression.SaveWorldStateAndProgression(false);
                    this.room.game.manager.RequestMainProcessSwitch(ProcessManager.ProcessID.Statistics, 6.5f);
                    this.room.game.GetStorySession.saveState.progression.WipeSaveState(this.room.game.GetStorySession.saveStateNumber);
                }
            }
            // These effects run on every shatter: one sound, then seven sparks at random
            // directions with speed 65, plus a screen shake on each of the seven passes.
            base.room.PlaySound(SoundID.Weapon_Skid, 0f, 1.25f, 1.65f);
            for (int i = 0; i < 7; i++)
            {
                base.room.AddObject(new Spark(base.firstChunk.pos, Custom.RNV() * 65f, Color.white, null, 50, 100));
                base.room.ScreenMovement(null, Vector2.zero, 0.6f);
            }
            this.broken = true;
        }

        /// <summary>
        /// 26.5 with LightbulbDiff on and 17.5 with it off. TerrainImpact shatters the bulb when
        /// impact speed reaches this value.
        /// </summary>
        private float Speedthreshold //because there is a place where i need the diffulculty here
        {
            get
            {
                if (The_Messiah.NikoHooks.NikoOptions.LightbulbDiff.Value)
                    return 26.5f;
                return 17.5f;
            }
        }

        public override bool HitSomething(SharedPhysics.CollisionResult result, bool eu)
        {
            // Any collision that reports both a chunk and an object breaks the bulb, and returning
            // true reports the hit as landed.
            if (result.hitSomething && result.chunk != null && result.obj != null)
            {
                Shatter();
                return true;
            }
            return false;
        }

        public override void PlaceInRoom(Room placeRoom)
        {
            base.PlaceInRoom(placeRoom);
            Vector2 tileMiddle = placeRoom.MiddleOfTile(this.abstractPhysicalObject.pos);
            // The offset is zero, so the chunk is placed exactly at the middle of its tile.
            this.bodyChunks[0].HardSetPosition(new Vector2(0f, 0f) * 20f + tileMiddle);
        }

        public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            // Sprites 0 and 1 show while intact, and sprite 2 shows once broken, as DrawSprites
            // sets it. Sprite 2 starts hidden so a new bulb looks whole.
            sLeaser.sprites = new FSprite[3];
            sLeaser.sprites[0] = new FSprite("Lightbulb_0", true);
            sLeaser.sprites[1] = new FSprite("Lightbulb_2", true);
            sLeaser.sprites[2] = new FSprite("Lightbulb_1", true);
            sLeaser.sprites[2].isVisible = false;
            this.AddToContainer(sLeaser, rCam, null);
        }

        public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            for (int i = 0; i < sLeaser.sprites.Length; i++)
            {
                FSprite fsprite = sLeaser.sprites[i];
                // Lerping from lastPos to pos by timeStacker smooths drawing between physics
                // ticks.
                fsprite.SetPosition(Vector2.Lerp(this.bodyChunks[0].lastPos, this.bodyChunks[0].pos, timeStacker) - camPos);
                fsprite.scale = 1f;
                fsprite.rotation = Custom.AimFromOneVectorToAnother(new Vector2(0f, 0f), this.bodyChunks[0].Rotation);
                if (i > 0)
                {
                    float bulbrad = this.lightRad;
                    // lightRadMax / 4 is integer division, 350 / 4 = 87. Alpha reaches 1 at
                    // lightRad 87 and keeps rising, about 4.02 at 350. Sprite 0 is skipped, so
                    // only sprites 1 and 2 fade with the glow.
                    fsprite.alpha = (bulbrad / (lightRadMax / 4));
                }
            }
            if (this.broken)
            {
                sLeaser.sprites[2].isVisible = true;
                sLeaser.sprites[0].isVisible = false;
                sLeaser.sprites[1].isVisible = false;
            } else
            {
                sLeaser.sprites[2].isVisible = false;
                sLeaser.sprites[0].isVisible = true;
                sLeaser.sprites[1].isVisible = true;
            }
            // Sprites are dropped once the bulb is marked for deletion or the camera is in another
            // room.
            if (base.slatedForDeletetion || rCam.room != this.room)
            {
                sLeaser.CleanSpritesAndRemove();
            }
        }

        public override void Update(bool eu)
        {
            if (base.firstChunk.pos.y <= -200f && !broken)
            { // fell into a chute2
                Shatter();
            }
            if (broken && room.game.GetStorySession.saveState.saveStateNumber.value == The_Messiah.NikoEnums.Messiah && The_Messiah.NikoHooks.NikoOptions.TrueOneshotDeath.Value)
            { //the real lightbulb ending
                brokenTime++;
            }
            // Once brokenTime has started, the current song's volume is forced to -999 every tick,
            // so any song that starts later is silenced too.
            if (brokenTime > 0 && this.room.game.manager.musicPlayer?.song != null)
            {
                this.room.game.manager.musicPlayer.song.volume = -999f;
            }
            switch (brokenTime)
            {
                case 75:
                    Plugin.Log.LogInfo("Its so cold..");
                    break;
                case 135:
                    Plugin.Log.LogWarning("Please...");
                    break;
                case 160:
                    Plugin.Log.LogWarning("Help.....");
                    break;
                case 200:
                    // At tick 200 the session ends and a native error box is shown before the
                    // application quits.
                    this.room.game.GetStorySession.saveState.SessionEnded(this.room.game, false, false);
                    Plugin.Log.LogError("You've killed niko.");
                    NativeWinAlert.Error("Player was not found or is missing", "Rain World");
                    Application.Quit();
                    break;
            }
            // The light exists only while intact. Breaking destroys it here.
            if (lightSource == null && !broken)
            {
                lightSource = new LightSource(firstChunk.pos, false, new Color(1f, 0.7f, 0), this);
                lightSource.affectedByPaletteDarkness = 0.5f;
                room.AddObject(lightSource);
            } else if (broken && lightSource != null)
            {
                lightSource.Destroy();
            } else if (!broken)
            {
                lightSource.setPos = firstChunk.pos;
                // Adds up to 10% random flicker each tick, e.g. lightRad 200 gives a radius
                // between 200 and 220.
                lightSource.setRad = lightRad * (1f + UnityEngine.Random.value * 0.1f);
                lightSource.setAlpha = 1f;
                // Only the first grasp is checked. It must belong to a Player whose slugcat is
                // Messiah, or the glow fades.
                if (grabbedBy.Count > 0 && grabbedBy[0].grabber is Player && ((grabbedBy[0].grabber as Player).slugcatStats.name.value == The_Messiah.NikoEnums.Messiah))
                {
                    //start glowing if on hand
                    if (lightRad < lightRadMax)
                        lightRad++;
                }
                else
                {
                    //stop glowing if lost from grasp
                    if (lightRad > 0)
                        lightRad--;
                }
                if (lightSource.slatedForDeletetion || lightSource.room != room)
                {
                    lightSource = null;
                }
            }

            // Moves the holding player's hand to 5 units above the body. It shifts sideways by up
            // to 2.5 units in the direction of horizontal velocity, so the bulb is raised in
            // front.
            if (grabbedBy.Count > 0)
            {
                Creature crit = grabbedBy[0].grabber;
                if (crit is Player)
                {
                    ((crit as Player).graphicsModule as PlayerGraphics).hands[grabbedBy[0].graspUsed].absoluteHuntPos = crit.mainBodyChunk.pos + new Vector2(crit.mainBodyChunk.vel.normalized.x * 2.5f, 5f);
                }
            }

            // The base update runs last, after the light and hand changes for this tick.
            base.Update(eu);
        }

        public override void TerrainImpact(int chunk, IntVector2 direction, float speed, bool firstContact)
        {
            base.TerrainImpact(chunk, direction, speed, firstContact);
            // Volume scales as speed / 6.5, e.g. an impact at speed 13 plays at volume 2.
            this.room.PlaySound(SoundID.Spear_Bounce_Off_Creauture_Shell, base.firstChunk, false, speed / 6.5f, 7.5f);
            // Example: a landing at speed 20 breaks the bulb only when LightbulbDiff is off
            // (threshold 17.5, not 26.5).
            if (speed >= this.Speedthreshold)
            {
                Shatter();
            }
        }
	}
}
