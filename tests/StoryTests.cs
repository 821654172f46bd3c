/*
 * Plays the mod's oracle conversations, intro and room dialogues frame by frame through
 * GameFixture. It checks message text, speaker colours, player freezing and one-time triggers.
 * Pebbles and Moon build an oracle in the fixture's room and attach a conversation with the given
 * ID, so each test picks the script by ID and slugcat. Options set before a game is built choose
 * the night-mode and oneshot branches. Building a second game in the same room shows that a
 * dialogue or tutorial that already fired is not added again.
 */
using System;
using System.IO;
using System.Linq;
using Messiah;
using The_Messiah.NikoRoomScripts;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class StoryTests
{
    /// <summary>
    /// Expected text colour for each speaker prefix; a line with no known prefix must be white.
    /// </summary>
    static readonly Color FP = new Color(0.4f, 0.85f, 0.75f), Niko = new Color(0.8f, 0.05f, 0.8f), BSM = new Color(0.9f, 0.85f, 0.6f);
    readonly GameFixture fixture;
    public StoryTests(GameFixture fixture) { this.fixture = fixture; }

    /// <summary>
    /// Prefixes are tested in the order FP, Niko, BSM. For example, "Niko: Thank you!" maps to the
    /// Niko colour and an unprefixed line maps to white.
    /// </summary>
    static Color Speaker(string line) => line.StartsWith("FP:") ? FP : line.StartsWith("Niko:") ? Niko : line.StartsWith("BSM:") ? BSM : Color.white;

    (RainWorldGame game, HUD.DialogBox box) Pebbles(SlugcatStats.Name slugcat, string id, bool everMetMoon = false)
    {
        // Set before the conversation is built. With true, the same meeting grows from 21 to 29
        // lines.
        var game = fixture.Game("SS_AI", slugcat);
        game.GetStorySession.saveState.miscWorldSaveData.EverMetMoon = everMetMoon;
        var oracle = new Oracle();
        game.cameras[0].room.AddObject(oracle);
        var behavior = new SSOracleBehavior(oracle);
        // A fresh dialog box is created here and returned, so callers read shownMessages from the
        // box the conversation writes to.
        behavior.conversation = new SSOracleBehavior.PebblesConversation(behavior, behavior.convBehav, new Conversation.ID(id), game.cameras[0].hud.InitDialogBox());
        return (game, game.cameras[0].hud.dialogBox);
    }

    [Fact]
    public void PebblesMeetingPlaysTheFPScene()
    {
        var (game, box) = Pebbles(GameFixture.Messiah, "Pebbles_White");
        // The mod's meeting counts as one conversation had. The game's own conversations in the
        // next test leave the count at 0.
        Assert.Equal(1, game.GetStorySession.saveState.miscWorldSaveData.SSaiConversationsHad);
        // 5000 frames is enough for all 21 lines to appear.
        GameFixture.Frames(game, 5000);
        Assert.Equal(21, box.shownMessages.Count);
        Assert.Equal("FP: A little animal, on the floor of my chamber.", box.shownMessages[0].text);
        Assert.Equal("Niko: Thank you!", box.shownMessages[20].text);
        // Every shown line's colour must match the speaker named by its prefix.
        foreach (var m in box.shownMessages)
            Assert.True(Speaker(m.text).Equals(m.color), m.text + " shown in " + m.color);
    }

    [Fact]
    public void PebblesMeetingKnowsMoonAndLeavesOtherConversationsToTheGame()
    {
        var (game, box) = Pebbles(GameFixture.Messiah, "Pebbles_White", everMetMoon: true);
        GameFixture.Frames(game, 6000);
        Assert.Equal(29, box.shownMessages.Count);
        // This wording at index 3 appears only in the EverMetMoon branch.
        Assert.Equal("Niko: Yes, Someone told me you can help me get home.", box.shownMessages[3].text);

        // Neither pairing plays the mod's scene: White with the first-meeting ID, and the Messiah
        // with the second ID. Each shows only the game's two lines and counts no conversation.
        foreach (var (slugcat, id) in new[] { (SlugcatStats.Name.White, "Pebbles_White"), (GameFixture.Messiah, "Pebbles_White_Second") })
        {
            (game, box) = Pebbles(slugcat, id);
            GameFixture.Frames(game, 300);
            Assert.Equal(new[] { id + ", the game's line 1", id + ", the game's line 2" }, box.shownMessages.Select(m => m.text));
            Assert.Equal(0, game.GetStorySession.saveState.miscWorldSaveData.SSaiConversationsHad);
        }
    }

    (RainWorldGame game, HUD.DialogBox box) Moon(string id)
    {
        var game = fixture.Game("SL_AI");
        var oracle = new Oracle();
        game.cameras[0].room.AddObject(oracle);
        var behavior = new SLOracleBehaviorHasMark(oracle);
        behavior.currentConversation = new SLOracleBehaviorHasMark.MoonConversation(new Conversation.ID(id), behavior, game.cameras[0].hud.InitDialogBox());
        return (game, game.cameras[0].hud.dialogBox);
    }

    [Fact]
    public void MoonMeetingHoldsThePlayerUntilTheLastLine()
    {
        // Both night-mode values are run. Night adds exactly one line, "It's quite late.", giving
        // 33 lines instead of 32.
        foreach (bool night in new[] { true, false })
        {
            GameFixture.Options(nightMode: night);
            var (game, box) = Moon("MoonFirstPostMarkConversation");
            Player player = game.FirstRealizedPlayer;
            // On every frame until the farewell line is shown, the player must be held by a
            // PlayerStopController.
            while (box.shownMessages.LastOrDefault()?.text != "BSM: I wish you the best of luck, Little one.")
            {
                Assert.IsType<ArenaGameSession.PlayerStopController>(player.controller);
                game.Update();
            }
            // 100 frames after the last line the controller is cleared, which returns control to
            // the player.
            GameFixture.Frames(game, 100);
            Assert.Null(player.controller);
            Assert.Equal(night ? 33 : 32, box.shownMessages.Count);
            Assert.Equal(night, box.shownMessages.Any(m => m.text == "BSM: It's quite late."));
            foreach (var m in box.shownMessages)
                Assert.True(Speaker(m.text).Equals(m.color), m.text + " shown in " + m.color);
        }

        // A different Moon conversation is left to the game and never takes the player's
        // controller.
        var (other, otherBox) = Moon("MoonSecondPostMarkConversation");
        GameFixture.Frames(other, 300);
        Assert.Equal("MoonSecondPostMarkConversation, the game's line 1", otherBox.shownMessages[0].text);
        Assert.Null(other.FirstRealizedPlayer.controller);
    }

    [Fact]
    public void IntroDropsThePlayerThenTheBulbThenThePrompts()
    {
        GameFixture.Options(trueOneshotDeath: false);
        // SH_A05 at cycle 0 as the Messiah is the only start that gets the tutorial, as the last
        // lines of this test show.
        var game = fixture.Game("SH_A05", cycle: 0);
        Room room = game.cameras[0].room;
        Player player = game.FirstRealizedPlayer;
        // For 226 frames the player is held at (-40, 0). On the 227th update it is dropped from
        // (250, 450) and stunned for 200, and a spear, a shock wave and an explosion light appear.
        GameFixture.Frames(game, 226);
        Assert.Equal(new Vector2(-40f, 0f), player.mainBodyChunk.pos);
        Assert.Empty(room.updateList.OfType<Spear>());

        game.Update();
        Assert.Single(room.updateList.OfType<Spear>());
        Assert.Equal(new Vector2(250f, 450f), player.mainBodyChunk.lastPos);
        Assert.Equal(200, player.stun);
        Assert.Single(room.updateList.OfType<ShockWave>());
        Assert.Single(room.updateList.OfType<Explosion.ExplosionLight>());

        // The bulb appears on the 99th update after the drop: there is none after 98.
        GameFixture.Frames(game, 98);
        Assert.Empty(room.updateList.OfType<Lightbulb>());
        game.Update();
        Lightbulb bulb = Assert.Single(room.updateList.OfType<Lightbulb>());
        // With its velocity zeroed, the bulb stays unbreakable for 74 more updates and becomes
        // breakable on the 75th.
        bulb.firstChunk.vel = Vector2.zero;
        GameFixture.Frames(game, 74);
        Assert.False(bulb.canBreak);
        game.Update();
        Assert.True(bulb.canBreak);

        // After 800 more frames all three prompts have been shown, in this order, and the tutorial
        // object has removed itself.
        GameFixture.Frames(game, 800);
        Assert.Equal(new[] { "You're not a strong fighter, only fight when you need to.", "Your goal is to find someone to get you out of this.", "Your lightbulb is very fragile, don't be too reckless." },
            game.cameras[0].hud.textPrompt.shownTexts);
        Assert.Empty(room.updateList.OfType<LightBulbTutorial>());

        // A second cycle-0 game still adds the tutorial but shows no prompts, so the prompts play
        // once. Cycle 1 and the White slugcat get no tutorial at all.
        var again = fixture.Game("SH_A05", cycle: 0);
        Assert.Single(again.cameras[0].room.updateList.OfType<LightBulbTutorial>());
        GameFixture.Frames(again, 1200);
        Assert.Empty(again.cameras[0].hud.textPrompt.shownTexts);
        Assert.Empty(fixture.Game("SH_A05", cycle: 1).cameras[0].room.updateList.OfType<LightBulbTutorial>());
        Assert.Empty(fixture.Game("SH_A05", SlugcatStats.Name.White, cycle: 0).cameras[0].room.updateList.OfType<LightBulbTutorial>());
    }

    [Fact]
    public void IntroAfterAOneshotDeathQuits()
    {
        string marker = Path.Combine("RainWorld_Data", "oneshotdeath.oneshot");
        // An empty marker file is enough for the intro to request a quit and log a user32 alert
        // instead of playing.
        File.WriteAllText(marker, "");
        Application.quitRequested = false;
        try
        {
            fixture.Game("SH_A05", cycle: 0);
            Assert.True(Application.quitRequested);
            Assert.Contains(fixture.Log, line => line.Contains("user32"));
        }
        finally
        {
            // Removing the marker and resetting the quit flag in finally lets later tests start
            // normally.
            File.Delete(marker);
            Application.quitRequested = false;
        }
    }

    [Fact]
    public void GateCutsceneFreezesThePlayerAndShowsItsLinesOnce()
    {
        // No cutscene is added for White, or when the gate room is realized while the game started
        // in another room.
        Assert.Empty(fixture.Game("GATE_HI_SH", SlugcatStats.Name.White).cameras[0].room.updateList.OfType<NikoDialog>());
        var elsewhere = fixture.Game("SU_A02");
        Room gate = elsewhere.world.GetAbstractRoom("GATE_HI_SH").RealizeRoom();
        elsewhere.cameras[0].MoveCamera(gate);
        Assert.Empty(gate.updateList.OfType<NikoDialog>());

        var game = fixture.Game("GATE_HI_SH");
        Player player = game.FirstRealizedPlayer;
        var graphics = (PlayerGraphics)player.graphicsModule;
        HUD.DialogBox box = game.cameras[0].hud.InitDialogBox();
        Assert.Single(game.cameras[0].room.updateList.OfType<NikoDialog>());
        // Control is taken on the 66th update, blink is held at 10000 after 50 more, and the first
        // line shows 25 frames after that.
        GameFixture.Frames(game, 65);
        Assert.Null(player.controller);
        game.Update();
        Assert.IsType<ArenaGameSession.PlayerStopController>(player.controller);
        GameFixture.Frames(game, 50);
        Assert.Equal(10000, graphics.blink);
        Assert.Empty(box.shownMessages);
        GameFixture.Frames(game, 25);
        Assert.Equal("Niko: ...", box.shownMessages.Single().text);
        GameFixture.Frames(game, 400);
        // Two lines splice in the current user's account name.
        Assert.Equal(new[] { "Niko: ...", $"Niko: {Environment.UserName}.. If you're here..", "Niko: ..Please.. I need you, more than ever..", "Niko: ...", $"Niko: I'm scared, {Environment.UserName}.." },
            box.shownMessages.Select(m => m.text));
        // Afterwards control and blink are restored (blink back to 1) and the dialog removes
        // itself. A new game in the same room gets none, so the cutscene runs once.
        Assert.Null(player.controller);
        Assert.Equal(1, graphics.blink);
        Assert.Empty(game.cameras[0].room.updateList.OfType<NikoDialog>());

        Assert.Empty(fixture.Game("GATE_HI_SH").cameras[0].room.updateList.OfType<NikoDialog>());
    }

    [Fact]
    public void OtherRoomDialoguesStartOnceAndOnlyWhereTheyBelong()
    {
        // SS_D07 with default save data adds nothing, and neither does ZG_B01 with zero gravity at
        // 0.89. The setup below sets SSaiConversationsHad to 1 and gives ZG_A01 zero gravity at
        // 0.9.
        Assert.Empty(fixture.Game("SS_D07").cameras[0].room.updateList.OfType<NikoDialog>());
        Assert.Empty(fixture.Game("ZG_B01", setup: r => r.roomSettings.effects.Add(new RoomSettings.RoomEffect(RoomSettings.RoomEffect.Type.ZeroG, 0.89f, false))).cameras[0].room.updateList.OfType<NikoDialog>());
        Action<AbstractRoom> setup = r =>
        {
            r.world.game.GetStorySession.saveState.miscWorldSaveData.SSaiConversationsHad = 1;
            if (r.name == "ZG_A01")
                r.roomSettings.effects.Add(new RoomSettings.RoomEffect(RoomSettings.RoomEffect.Type.ZeroG, 0.9f, false));
        };
        // Each room adds its dialog once: the first game with this setup has one, and a second
        // game has none.
        foreach (string name in new[] { "GATE_DS_SB", "GATE_SS_UW", "SS_D07", "ZG_A01" })
        {
            Assert.Single(fixture.Game(name, setup: setup).cameras[0].room.updateList.OfType<NikoDialog>());
            Assert.Empty(fixture.Game(name, setup: setup).cameras[0].room.updateList.OfType<NikoDialog>());
        }

        var game = fixture.Game("UW_F01");
        HUD.DialogBox box = game.cameras[0].hud.InitDialogBox();
        // The two lines are queued on the 21st update, not within the first 20. The player keeps
        // control, and the dialog object is gone.
        GameFixture.Frames(game, 20);
        Assert.Empty(box.messages);
        game.Update();
        Assert.Equal(new[] { "Niko: Wow.. I'm high up.", "Niko: I think I can see an another building from here!" }, box.messages.Select(m => m.text));
        Assert.Null(game.FirstRealizedPlayer.controller);
        Assert.Empty(game.cameras[0].room.updateList.OfType<NikoDialog>());
    }
}
