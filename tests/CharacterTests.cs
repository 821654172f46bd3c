/*
 * Checks, through the shared game fixture, how the plug-in changes the messiah slugcat against the
 * White slugcat. The first test covers drawing: the extra sprites after the body sprites, their
 * container and draw order, and the hat following the head's position and rotation. The second
 * covers traits: pup state, per-player cat data, refusing meat, keeping a held bulb on a throw,
 * and the spear damage bonus and spread. Each test builds games with fixture.Game and steps them
 * with game.Update. The fixture is shared across the "Game" collection, so RainWorld and option
 * state carry over between tests.
 */
using System.Linq;
using Messiah;
using The_Messiah.NikoHooks;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class CharacterTests
{
    readonly GameFixture fixture;
    public CharacterTests(GameFixture fixture) { this.fixture = fixture; }

    /// <summary>
    /// Single throws unless exactly one leaser on the first camera draws the player's graphics
    /// module.
    /// </summary>
    static RoomCamera.SpriteLeaser Leaser(RainWorldGame game, Player player) =>
        game.cameras[0].spriteLeasers.Single(l => l.drawableObject == player.graphicsModule);

    /// <summary>
    /// The object is added to the first camera's abstract room before RealizeInRoom. The realized
    /// object is returned for the caller to cast.
    /// </summary>
    static PhysicalObject Realize(RainWorldGame game, AbstractPhysicalObject obj)
    {
        game.cameras[0].room.abstractRoom.AddEntity(obj);
        obj.RealizeInRoom();
        return obj.realizedObject;
    }

    [Fact]
    public void MessiahWearsScarfWhiskersAndHat()
    {
        var game = fixture.Game("SU_C01");
        Player player = game.FirstRealizedPlayer;
        FSprite[] sprites = Leaser(game, player).sprites;
        // Five sprites are expected after the body sprites. The fixed indices 12, 13 and 16 used
        // below match this list only when PlayerGraphics.BodySprites is 12, giving scarf tails 12
        // and 13, scarf 14, whiskers 15 and hat 16.
        Assert.Equal(new[] { "ScarfTail", "ScarfTail", "NekoScarf", "NekoWiskers", "NekoHat" }, sprites.Skip(PlayerGraphics.BodySprites).Select(s => s.element.name));
        FContainer midground = game.cameras[0].ReturnFContainer("Midground");
        Assert.All(sprites.Skip(PlayerGraphics.BodySprites), s => Assert.Same(midground, s.container));
        int body = midground.GetChildIndex(sprites[0]);
        // The two scarf tails must sit one and two children below body sprite 0 in Midground, so
        // they draw behind the body.
        Assert.Equal(new[] { body - 2, body - 1 }, new[] { midground.GetChildIndex(sprites[12]), midground.GetChildIndex(sprites[13]) });

        // Offsetting chunk 1 by (3, 8) from chunk 0 tilts the body, so after the update the head's
        // rotation is no longer zero.
        player.bodyChunks[1].pos = player.bodyChunks[0].pos + new Vector2(3f, 8f);
        game.Update();
        FSprite head = sprites[3], hat = sprites[16];
        Assert.Equal(head.GetPosition(), hat.GetPosition());
        Assert.NotEqual(0f, head.rotation);
        Assert.Equal(head.rotation, hat.rotation);
        // When crawling and facing left (ThrowDirection -1), the hat is expected to turn a further
        // 105 degrees past the head.
        player.bodyMode = Player.BodyModeIndex.Crawl;
        player.ThrowDirection = -1;
        game.Update();
        Assert.Equal(head.rotation + 105f, hat.rotation);

        // A White game gets no extra sprites: its leaser holds exactly BodySprites sprites.
        var other = fixture.Game("SU_C01", SlugcatStats.Name.White);
        Assert.Equal(PlayerGraphics.BodySprites, Leaser(other, other.FirstRealizedPlayer).sprites.Length);
    }

    [Fact]
    public void MessiahIsAPupThatWontEatMeatAndKeepsItsBulb()
    {
        var game = fixture.Game("SU_C02");
        Player player = game.FirstRealizedPlayer;
        Assert.True(player.GetCat().IsYourSlugcat);
        // The GetCat extension and NikoCWT.GetCat must return the same object, so both paths share
        // one player's data.
        Assert.Same(player.GetCat(), NikoCWT.GetCat(player));
        Assert.True(player.playerState.isPup);

        var other = fixture.Game("SU_C02", SlugcatStats.Name.White);
        Player otherPlayer = other.FirstRealizedPlayer;
        Assert.False(otherPlayer.GetCat().IsYourSlugcat);
        Assert.False(otherPlayer.playerState.isPup);

        // A second slugcat realized in the messiah game also counts as the messiah but gets its
        // own cat object.
        var second = (Player)Realize(game, new AbstractCreature(game.world, CreatureTemplate.Type.Slugcat, player.abstractCreature.pos, game.GetNewID()));
        Assert.True(second.GetCat().IsYourSlugcat);
        Assert.NotSame(player.GetCat(), second.GetCat());
        Assert.Equal("White", SlugcatStats.Name.White.value);

        var corpse = (Creature)Realize(game, new AbstractCreature(game.world, CreatureTemplate.Type.GreenLizard, player.abstractCreature.pos, game.GetNewID()));
        corpse.Die();
        // Against the same dead green lizard, only the White player may eat it.
        Assert.False(player.CanEatMeat(corpse));
        Assert.True(otherPlayer.CanEatMeat(corpse));

        var bulb = Realize(game, new LightbulbAbstract(game.world, player.abstractCreature.pos, game.GetNewID()));
        player.Grab(bulb, 0);
        // Throwing from the hand that holds the bulb is expected to leave the bulb held.
        player.ThrowObject(0, false);
        Assert.Same(bulb, player.grasps[0].grabbed);

        // Reseeding the global random stream makes the spread check repeatable. Each spear is
        // realized in its thrower's own game. The messiah's bonus is 1.425 with a vertical speed
        // within ±17.875 that is never zero, while White's is 1 with a flat throw.
        UnityEngine.Random.InitState(1);
        foreach (var (thrower, bonus) in new[] { (player, 1.425f), (otherPlayer, 1f) })
        {
            var spear = (Spear)Realize(thrower.room.game, new AbstractSpear(thrower.room.world, null, thrower.abstractCreature.pos, thrower.room.game.GetNewID(), false));
            thrower.Grab(spear, 1);
            thrower.ThrowObject(1, false);
            Assert.Null(thrower.grasps[1]);
            Assert.Same(thrower, spear.thrownBy);
            Assert.Equal(bonus, spear.spearDamageBonus);
            if (thrower == player)
                Assert.InRange(spear.firstChunk.vel.y, -17.875f, 17.875f);
            Assert.Equal(thrower == player, spear.firstChunk.vel.y != 0f);
        }
    }
}
