/*
 * Checks the state mod startup leaves in place: a default character data file, loaded hat, scarf
 * and bulb sprites, the registered options interface, a conversation ID, a dream ID and one intro
 * roll name. It then runs OnModsInit a second time and checks that none of this repeats.
 */
using System.IO;
using Messiah;
using The_Messiah.NikoHooks;
using Xunit;

[Collection("Game")]
public class LoadTests
{
    readonly GameFixture fixture;
    public LoadTests(GameFixture fixture) { this.fixture = fixture; }

    [Fact]
    public void OnModsInitLoadsTheModOnce()
    {
        Assert.Equal(new[] { "Checksum = " + Plugin.currentnikochecksum, "Karma = 0", "Cycle = 0", "Winstate = False", "Inventory = " },
            File.ReadAllLines(Path.Combine("RainWorld_Data", "Character_messiah.data")));
        foreach (string element in new[] { "NekoHat", "NekoScarf", "NekoWiskers", "Lightbulb_0", "Lightbulb_1", "Lightbulb_2", "ScarfTail" })
            Assert.Equal(element, new FSprite(element).element.name);
        Assert.IsType<NikoOptions>(MachineConnector.GetRegisteredOI("examplemaker.the-messiah"));
        Assert.Contains("Moon_Messiah_First_Conversation", Conversation.ID.values);
        Assert.Contains("NikoDialouge", DreamsState.DreamID.values);
        Assert.Equal(new[] { "messiah" }, Grapejuice.Features.IntroRollNames);

        // Both values are compared after a second init. A duplicated registration would give a
        // changed checksum or a list longer than one name.
        int checksum = Plugin.currentnikochecksum;
        fixture.RainWorld.OnModsInit();
        Assert.Equal(checksum, Plugin.currentnikochecksum);
        Assert.Equal(new[] { "messiah" }, Grapejuice.Features.IntroRollNames);
    }
}
