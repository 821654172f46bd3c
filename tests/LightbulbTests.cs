/*
 * Tests the lightbulb item added by the plug-in. The cases cover its registration and save round
 * trip, how it is grabbed under the difficulty option, its glow ramping only in the messiah's
 * hand, and when it shatters. They end with a break in the messiah's run ending that run, either
 * by quitting after a death sequence or by moving to the statistics screen. Bulb builds each scene
 * in room SU_B01 and runs one frame. Options is called first wherever a threshold depends on it,
 * since option values persist across the shared fixture.
 */
using System.IO;
using System.Linq;
using Messiah;
using RWCustom;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class LightbulbTests
{
    readonly GameFixture fixture;
    public LightbulbTests(GameFixture fixture) { this.fixture = fixture; }

    /// <summary>A bulb realized in the player's room at (250, y), after one frame.</summary>
    (RainWorldGame game, Lightbulb bulb) Bulb(SlugcatStats.Name slugcat = null, float y = 450f)
    {
        var game = fixture.Game("SU_B01", slugcat);
        Room room = game.cameras[0].room;
        // The point is turned into a world coordinate. The test at 322 expects the realized chunk
        // at exactly (250, 450), so the exact point must survive the conversion.
        var abstractBulb = new LightbulbAbstract(game.world, room.GetWorldCoordinate(new Vector2(250f, y)), game.GetNewID());
        room.abstractRoom.AddEntity(abstractBulb);
        abstractBulb.RealizeInRoom();
        // One frame puts the bulb into the room's update list and gives it a sprite leaser.
        game.Update();
        return (game, (Lightbulb)abstractBulb.realizedObject);
    }

    /// <summary>
    /// Each bulb has three sprites: the first two show the intact bulb and the third the broken
    /// one, as the asserts at 351 and 381 read.
    /// </summary>
    static bool[] Visible(RainWorldGame game, Lightbulb bulb) =>
        game.cameras[0].spriteLeasers.Single(l => l.drawableObject == bulb).sprites.Select(s => s.isVisible).ToArray();

    [Fact]
    public void BulbIsARegisteredItemThatSavesAndLoads()
    {
        var (game, bulb) = Bulb();
        // Realizing an already realized bulb must not add a second Lightbulb to the room.
        bulb.abstractPhysicalObject.Realize();
        Assert.Same(bulb, Assert.Single(game.cameras[0].room.updateList.OfType<Lightbulb>()));
        Assert.Equal(new Vector2(250f, 450f), bulb.firstChunk.pos);

        // The save string must round-trip to a LightbulbAbstract with the same position and ID.
        AbstractPhysicalObject loaded = SaveState.AbstractPhysicalObjectFromString(game.world, bulb.abstractPhysicalObject.ToString());
        Assert.IsType<LightbulbAbstract>(loaded);
        Assert.Equal(bulb.abstractPhysicalObject.pos, loaded.pos);
        Assert.Equal(bulb.abstractPhysicalObject.ID, loaded.ID);

        Player player = game.FirstRealizedPlayer;
        // With difficulty on, the bulb is held in one hand and cannot be thrown. With it off, it
        // is dragged.
        GameFixture.Options(lightbulbDifficulty: true);
        Assert.Equal(Player.ObjectGrabability.OneHand, player.Grabability(bulb));
        Assert.False(player.IsObjectThrowable(bulb));
        GameFixture.Options(lightbulbDifficulty: false);
        Assert.Equal(Player.ObjectGrabability.Drag, player.Grabability(bulb));
    }

    [Fact]
    public void BulbGlowsOnlyInTheMessiahsHand()
    {
        var (game, bulb) = Bulb();
        Player player = game.FirstRealizedPlayer;
        player.Grab(bulb, 0);
        // The radius grows by one per frame while held, capped at 350: 10 frames give 10, and 410
        // give 350. After release it falls by one per frame, so 10 frames give 340.
        GameFixture.Frames(game, 10);
        Assert.Equal(10, bulb.lightRad);
        GameFixture.Frames(game, 400);
        Assert.Equal(350, bulb.lightRad);
        Assert.Contains(bulb.lightSource, game.cameras[0].room.updateList);
        Assert.Equal(bulb.firstChunk.pos, bulb.lightSource.pos);
        Assert.InRange(bulb.lightSource.rad, 350f, 385f);
        // The holding hand is expected to aim 5 units above the main body chunk.
        Assert.Equal(player.mainBodyChunk.pos + new Vector2(0f, 5f), ((PlayerGraphics)player.graphicsModule).hands[0].absoluteHuntPos);
        Assert.Equal(new[] { true, true, false }, Visible(game, bulb));

        player.ReleaseGrasp(0);
        GameFixture.Frames(game, 10);
        Assert.Equal(340, bulb.lightRad);

        // In White's hand the bulb stays dark.
        var (other, otherBulb) = Bulb(SlugcatStats.Name.White);
        other.FirstRealizedPlayer.Grab(otherBulb, 0);
        GameFixture.Frames(other, 10);
        Assert.Equal(0, otherBulb.lightRad);
    }

    [Fact]
    public void BulbShattersOnceOnHardImpactsHitsAndFalls()
    {
        // Without difficulty the break threshold lies between speeds 17.4 and 17.5. The impact at
        // 30 after the break must not break it again: one skid sound and seven sparks and screen
        // shakes stay the count of a single break. As White, no save is wiped, no process is
        // queued and nothing fades.
        GameFixture.Options(lightbulbDifficulty: false);
        var (game, bulb) = Bulb(SlugcatStats.Name.White);
        Room room = bulb.room;
        bulb.TerrainImpact(0, new IntVector2(0, -1), 17.4f, true);
        Assert.False(bulb.broken);
        bulb.TerrainImpact(0, new IntVector2(0, -1), 17.5f, true);
        bulb.TerrainImpact(0, new IntVector2(0, -1), 30f, true);
        Assert.True(bulb.broken);
        Assert.Equal(7, room.updateList.OfType<Spark>().Count());
        Assert.Equal(7, room.screenMovements);
        Assert.Single(room.playedSounds, s => s == SoundID.Weapon_Skid);
        Assert.DoesNotContain(fixture.RainWorld.progression.wipedSaveStates, s => s.value == "White");
        Assert.Null(game.manager.upcomingProcess);
        Assert.Equal(0f, game.manager.fadeToBlack);
        game.Update();
        Assert.Equal(new[] { false, false, true }, Visible(game, bulb));

        // With difficulty on, the threshold lies between 26.4 and 26.5.
        GameFixture.Options(lightbulbDifficulty: true);
        (_, bulb) = Bulb(SlugcatStats.Name.White);
        bulb.TerrainImpact(0, new IntVector2(0, -1), 26.4f, true);
        Assert.False(bulb.broken);
        bulb.TerrainImpact(0, new IntVector2(0, -1), 26.5f, true);
        Assert.True(bulb.broken);

        (game, bulb) = Bulb(SlugcatStats.Name.White);
        Player player = game.FirstRealizedPlayer;
        // With canBreak false, neither a speed-100 impact nor a hit on the player breaks the bulb.
        // With it true, a hit on no object returns false and leaves the bulb whole, while a hit on
        // the player returns true and breaks it.
        bulb.canBreak = false;
        bulb.TerrainImpact(0, new IntVector2(0, -1), 100f, true);
        bulb.HitSomething(new SharedPhysics.CollisionResult(player, player.mainBodyChunk, true), false);
        Assert.False(bulb.broken);
        bulb.canBreak = true;
        Assert.False(bulb.HitSomething(new SharedPhysics.CollisionResult(null, null, true), false));
        Assert.False(bulb.broken);
        Assert.True(bulb.HitSomething(new SharedPhysics.CollisionResult(player, player.mainBodyChunk, true), false));
        Assert.True(bulb.broken);

        (game, bulb) = Bulb(SlugcatStats.Name.White);
        // Falling out of the room breaks the bulb at y -200 or below; -199.9 does not.
        bulb.firstChunk.pos = new Vector2(250f, -199.9f);
        game.Update();
        Assert.False(bulb.broken);
        bulb.firstChunk.pos = new Vector2(250f, -200f);
        game.Update();
        Assert.True(bulb.broken);

        (game, bulb) = Bulb(SlugcatStats.Name.White, -300f);
        game.Update();
        Assert.True(bulb.broken);
        Assert.Null(bulb.lightSource);
    }

    [Fact]
    public void BreakInTheMessiahSlotEndsTheRun()
    {
        // The relative marker path resolves under the fixture's folder. The finally block deletes
        // it and clears the static quit flag even if an assert fails, so later tests start clean.
        string marker = Path.Combine("RainWorld_Data", "oneshotdeath.oneshot");
        Application.quitRequested = false;
        try
        {
            // With both oneshot options, a break wipes the save, writes the marker and starts a
            // full fade. The next 199 frames log three lines. Frame 200 ends the session, requests
            // the quit and logs a fourth line.
            GameFixture.Options(trueOneshotDeath: true, oneshot: true);
            var (game, bulb) = Bulb();
            bulb.TerrainImpact(0, new IntVector2(0, -1), 20f, true);
            Assert.Same(game.GetStorySession.saveStateNumber, fixture.RainWorld.progression.wipedSaveStates.Last());
            Assert.True(File.Exists(marker));
            Assert.Equal(1f, game.manager.fadeToBlack);
            Assert.True(game.manager.fadeSpriteInitiated);
            int logged = fixture.Log.Count;
            GameFixture.Frames(game, 199);
            Assert.Equal(new[] { "Its so cold..", "Please...", "Help....." }, fixture.Log.Skip(logged));
            Assert.False(game.GetStorySession.saveState.sessionEnded || Application.quitRequested);
            game.Update();
            Assert.True(game.GetStorySession.saveState.sessionEnded && Application.quitRequested);
            Assert.Equal("You've killed niko.", fixture.Log[logged + 3]);
            File.Delete(marker);

            // TrueOneshotDeath alone still wipes the save but writes no marker.
            GameFixture.Options(trueOneshotDeath: true, oneshot: false);
            (game, bulb) = Bulb();
            bulb.TerrainImpact(0, new IntVector2(0, -1), 20f, true);
            Assert.Same(game.GetStorySession.saveStateNumber, fixture.RainWorld.progression.wipedSaveStates.Last());
            Assert.False(File.Exists(marker));
        }
        finally
        {
            File.Delete(marker);
            Application.quitRequested = false;
        }

        // With TrueOneshotDeath off, a break kills the realized lizard, but the lizard that was
        // only added to the room stays unrealized. The player lives, the music fades, one cycle is
        // appended, redsDeath is set, one save is made, the statistics screen is queued and the
        // save is wiped. After 250 more frames, no quit has been requested.
        GameFixture.Options(trueOneshotDeath: false);
        var (run, runBulb) = Bulb();
        Room room = run.cameras[0].room;
        var lizard = new AbstractCreature(run.world, CreatureTemplate.Type.GreenLizard, runBulb.abstractPhysicalObject.pos, run.GetNewID());
        room.abstractRoom.AddEntity(lizard);
        lizard.RealizeInRoom();
        var denned = new AbstractCreature(run.world, CreatureTemplate.Type.GreenLizard, runBulb.abstractPhysicalObject.pos, run.GetNewID());
        room.abstractRoom.AddEntity(denned);
        int saves = fixture.RainWorld.progression.saves;
        runBulb.TerrainImpact(0, new IntVector2(0, -1), 20f, true);
        Assert.True(lizard.realizedCreature.dead);
        Assert.Null(denned.realizedCreature);
        Assert.False(run.FirstRealizedPlayer.dead);
        Assert.True(run.manager.musicPlayer.fadingOutAllSongs);
        Assert.Equal(1, run.GetStorySession.saveState.cyclesAppended);
        Assert.True(run.GetStorySession.saveState.deathPersistentSaveData.redsDeath);
        Assert.Equal(saves + 1, fixture.RainWorld.progression.saves);
        Assert.Same(ProcessManager.ProcessID.Statistics, run.manager.upcomingProcess);
        Assert.Same(run.GetStorySession.saveStateNumber, fixture.RainWorld.progression.wipedSaveStates.Last());
        GameFixture.Frames(run, 250);
        Assert.False(Application.quitRequested);
    }
}
