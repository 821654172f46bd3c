/*
 * Checks the Messiah's per-cycle rain roll, the shelter door's bulb rule and night-mode lighting.
 * Seed finds a seed whose first random value falls in a wanted range. RollNext closes a shelter
 * that holds a bulb and then seeds UnityEngine.Random, so the next room load rolls from that
 * value. Rain realizes another room with a given rain danger and returns its effect types, which
 * shows whether that room repeats the cycle's roll rather than rolling afresh.
 */
using System;
using System.Linq;
using Messiah;
using UnityEngine;
using Xunit;
using Effect = RoomSettings.RoomEffect.Type;

[Collection("Game")]
public class WorldTests
{
    readonly GameFixture fixture;
    public WorldTests(GameFixture fixture) { this.fixture = fixture; }

    /// <summary>A seed whose first roll (the stand-in's Random is System.Random) passes the test; its roll.</summary>
    static (int seed, float roll) Seed(Func<float, bool> want)
    {
        // Scans seeds 0 to 999 and takes the first that matches; First throws if none do.
        int seed = Enumerable.Range(0, 1000).First(s => want((float)new System.Random(s).NextDouble()));
        // A fresh generator recomputes the roll, so it equals the first value that seed gives.
        return (seed, (float)new System.Random(seed).NextDouble());
    }

    static void AddBulb(Room room)
    {
        // The bulb is placed at (100, 100), added to the abstract room and realized, so the room
        // holds a real Lightbulb.
        var bulb = new LightbulbAbstract(room.world, room.GetWorldCoordinate(new Vector2(100f, 100f)), room.game.GetNewID());
        room.abstractRoom.AddEntity(bulb);
        bulb.RealizeInRoom();
    }

    /// <summary>The next room load rolls with this seed's first value: a shelter closed with a bulb clears the roll.</summary>
    void RollNext(int seed)
    {
        Room shelter = fixture.Game("SH_S01").cameras[0].room;
        AddBulb(shelter);
        // The bulb is added first and seeding comes last, after the close, so the next room load
        // draws the seed's first value.
        new ShelterDoor(shelter).Close();
        UnityEngine.Random.InitState(seed);
    }

    Effect[] Rain(RainWorldGame game, string room, RoomRain.DangerType danger)
    {
        AbstractRoom abstractRoom = game.world.GetAbstractRoom(room);
        abstractRoom.rainDanger = danger;
        return abstractRoom.RealizeRoom().roomSettings.effects.Select(e => e.type).ToArray();
    }

    [Fact]
    public void RainIsRolledOncePerCycle()
    {
        var (low, _) = Seed(v => v <= 0.75f);
        // A roll above 0.75 and below 0.96 gives LightRain, a roll of 0.96 or more gives
        // HeavyRain, and 0.75 or less gives no rain effect.
        foreach (var (seed, effect) in new[] { (Seed(v => v > 0.75f && v < 0.96f).seed, Effect.LightRain), (Seed(v => v >= 0.96f).seed, Effect.HeavyRain), (low, null) })
        {
            RollNext(seed);
            var game = fixture.Game("RN_A01", setup: r => r.rainDanger = RoomRain.DangerType.Rain);
            Assert.Equal(effect == null ? new Effect[0] : new[] { effect }, game.cameras[0].room.roomSettings.effects.Select(e => e.type));
            // Reseeding with a no-rain value before RN_A02 shows that the effect comes from the
            // cycle's stored roll. RN_A03 has no rain danger and gets no effect.
            UnityEngine.Random.InitState(low);
            Assert.Equal(effect == null ? new Effect[0] : new[] { effect }, Rain(game, "RN_A02", RoomRain.DangerType.FloodAndRain));
            Assert.Empty(Rain(game, "RN_A03", RoomRain.DangerType.None));
        }
    }

    [Fact]
    public void ShelterClosesForTheMessiahOnlyWithABulb()
    {
        var (low, _) = Seed(v => v <= 0.75f);
        var (heavy, _) = Seed(v => v >= 0.96f);
        RollNext(low);
        var game = fixture.Game("SH_S02");
        var door = new ShelterDoor(game.cameras[0].room);
        // Without a bulb the Messiah's door does not start closing. The cycle's low roll stays, so
        // a heavy seed still gives no rain.
        door.Close();
        Assert.False(door.closing);
        UnityEngine.Random.InitState(heavy);
        Assert.Empty(Rain(game, "RN_B01", RoomRain.DangerType.Rain));

        AddBulb(game.cameras[0].room);
        // Once the door closes with a bulb, the next load rolls again and the heavy seed gives
        // HeavyRain.
        door.Close();
        Assert.True(door.closing);
        UnityEngine.Random.InitState(heavy);
        Assert.Equal(new[] { Effect.HeavyRain }, Rain(game, "RN_B02", RoomRain.DangerType.Rain));

        // White's door closes with no bulb present.
        var other = new ShelterDoor(fixture.Game("SH_S02", SlugcatStats.Name.White).cameras[0].room);
        other.Close();
        Assert.True(other.closing);
    }

    [Fact]
    public void NightModePinsTheMessiahsRoomsAtNight()
    {
        var nightColor = new Vector4(0.04882353f, 0.0527451f, 0.06843138f, 1f);
        var multiplyColor = new Vector4(0.078431375f, 0.14117648f, 0.21176471f, 1f);
        GameFixture.Options(nightMode: true);
        // The roll from a seed above 0.5 is expected to become the room's Clouds value.
        var (seed, roll) = Seed(v => v > 0.5f);
        RollNext(seed);
        var game = fixture.Game("SU_N01");
        Room room = game.cameras[0].room;
        RoomCamera camera = game.cameras[0];
        var roof = new RoofTopView(room);
        var clouds = new AboveCloudsView(room);
        room.AddObject(roof);
        room.AddObject(clouds);
        GameFixture.Frames(game, 2);
        // After two frames night mode holds dayNightCounter at 3750, sunDownStartTime at 0 and
        // nightPalette at 10. The palette blends 0.99 from dusk towards palette 10.
        Assert.Equal((3750, 0, 10), (game.world.rainCycle.dayNightCounter, game.world.rainCycle.sunDownStartTime, game.world.rainCycle.nightPalette));
        Assert.Equal(roll, room.roomSettings.Clouds);
        Assert.Equal((0.875f, 0.875f, 0.65f), (camera.currentPalette.darkness, camera.effect_darkness, camera.effect_desaturation));
        Assert.Equal((game.world.rainCycle.duskPalette, 10, 0.99f), (camera.paletteA, camera.paletteB, camera.paletteBlend));
        Assert.Equal((0f, 0f, 1f, 1f), (roof.daySky.alpha, roof.duskSky.alpha, clouds.spireLights.alpha, clouds.pebblesLightning.intensityMultiplier));
        Assert.Equal(nightColor, (Vector4)clouds.atmosphereColor);
        Assert.Equal(nightColor, Shader.GetGlobalVector("_AboveCloudsAtmosphereColor"));
        Assert.Equal(multiplyColor, Shader.GetGlobalVector("_MultiplyColor"));

        // Moving the counter to 660 makes the day sky half visible and dims spire lights and
        // lightning to 0. The clouds' atmosphere colour is still pushed to the shader global.
        game.world.rainCycle.dayNightCounter = 660;
        game.Update();
        Assert.Equal((0.5f, 0f, 0f, 0f), (roof.daySky.alpha, roof.duskSky.alpha, clouds.spireLights.alpha, clouds.pebblesLightning.intensityMultiplier));
        Assert.Equal((Vector4)clouds.atmosphereColor, Shader.GetGlobalVector("_AboveCloudsAtmosphereColor"));
        Assert.NotEqual(nightColor, (Vector4)roof.atmosphereColor);

        // At 1980 the dusk sky, spire lights and lightning are all at half.
        game.world.rainCycle.dayNightCounter = 1980;
        game.Update();
        Assert.Equal((0f, 0.5f, 0.5f, 0.5f), (roof.daySky.alpha, roof.duskSky.alpha, clouds.spireLights.alpha, clouds.pebblesLightning.intensityMultiplier));

        // Night mode off for the Messiah, or on for White, leaves the counter at 660, darkness at
        // 0 and the day sky full. The pinning needs both night mode and the Messiah.
        foreach (var (slugcat, night) in new[] { (GameFixture.Messiah, false), (SlugcatStats.Name.White, true) })
        {
            GameFixture.Options(nightMode: night);
            var other = fixture.Game("SU_N01", slugcat);
            var view = new RoofTopView(other.cameras[0].room);
            other.cameras[0].room.AddObject(view);
            other.world.rainCycle.dayNightCounter = 660;
            other.Update();
            Assert.Equal(660, other.world.rainCycle.dayNightCounter);
            Assert.Equal(0f, other.cameras[0].currentPalette.darkness);
            Assert.Equal(1f, view.daySky.alpha);
        }
    }
}
