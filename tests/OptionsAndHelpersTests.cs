/*
 * Tests the options screen, the character data file, the inventory HUD layout and the native alert
 * fallback, all against the shared Game collection fixture. The options test clicks checkboxes,
 * applies the menu and then reads the config entries. The data-file test saves and reads back the
 * file, then restores its earlier text so other tests still see the default contents.
 */
using System.IO;
using System.Linq;
using Menu.Remix;
using Menu.Remix.MixedUI;
using Messiah;
using The_Messiah.NikoHooks;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class OptionsAndHelpersTests
{
    readonly GameFixture fixture;
    public OptionsAndHelpersTests(GameFixture fixture) { this.fixture = fixture; }

    [Fact]
    public void OptionsScreenGreysOutOneshotWithoutTrueOneshotDeath()
    {
        // Both options start on, so the first click turns True Oneshot death off. That should grey
        // out Oneshot and clear it.
        GameFixture.Options(trueOneshotDeath: true, oneshot: true);
        OptionInterface options = ConfigMenu.Open("examplemaker.the-messiah");
        OpTab tab = Assert.Single(options.Tabs);
        OpCheckBox[] boxes = tab.items.OfType<OpCheckBox>().ToArray();
        OpLabel[] labels = tab.items.OfType<OpLabel>().ToArray();
        Assert.Equal(new[] { "True Oneshot death", "Night mode", "Oneshot", "Lightbulb difficulty" }, labels.Select(l => l.text));
        // Labels are paired with boxes by order, and each pair must share one bump behaviour.
        Assert.Equal(boxes.Select(b => b.bumpBehav), labels.Select(l => l.bumpBehav));
        // Index 2 follows the label order above. The Same check confirms that this box is bound to
        // the Oneshot entry.
        OpCheckBox death = boxes[0], oneshot = boxes[2];
        Assert.Same(NikoOptions.Oneshot, oneshot.cfgEntry);

        death.Click();
        Assert.True(oneshot.greyedOut);
        Assert.Equal("false", oneshot.value);
        // A greyed-out box must stay false when clicked.
        oneshot.Click();
        Assert.Equal("false", oneshot.value);
        ConfigMenu.Apply(options);
        Assert.False(NikoOptions.TrueOneshotDeath.Value || NikoOptions.Oneshot.Value);

        death.Click();
        Assert.False(oneshot.greyedOut);
        oneshot.Click();
        ConfigMenu.Apply(options);
        Assert.True(NikoOptions.TrueOneshotDeath.Value && NikoOptions.Oneshot.Value);
    }

    [Fact]
    public void CharacterDataFileHoldsEveryValue()
    {
        string path = Path.Combine("RainWorld_Data", "Character_messiah.data");
        // The earlier text is kept and written back in finally, so LoadTests still reads the
        // default five lines.
        string kept = File.ReadAllText(path);
        try
        {
            NikoDataSaveFile.SaveNikoFile(3, 12, true, "Spear;Lightbulb");
            Assert.Equal(new[] { "Checksum = " + Plugin.currentnikochecksum, "Karma = 3", "Cycle = 12", "Winstate = True", "Inventory = Spear;Lightbulb" }, NikoDataSaveFile.GetNikoFile());
            File.Delete(path);
            // Once the file is deleted, GetNikoFile returns an empty sequence rather than
            // throwing.
            Assert.Empty(NikoDataSaveFile.GetNikoFile());
        }
        finally
        {
            File.WriteAllText(path, kept);
        }
    }

    [Fact]
    public void InventoryRowStartsAtThePartsPosition()
    {
        var game = fixture.Game("SU_H01");
        HUD.HUD hud = game.cameras[0].hud;
        var inventory = new NikoInventoryHUD(hud, game.cameras[0].ReturnFContainer("HUD"));
        inventory.InventorySymbols.AddRange(Enumerable.Range(0, 3).Select(_ => new FSprite("Futile_White")));
        hud.AddPart(inventory);
        game.Update();
        // Symbols are spaced 20 units apart on x, starting at pos: three symbols sit at pos, pos +
        // (20, 0) and pos + (40, 0).
        Assert.Equal(new[] { inventory.pos, inventory.pos + new Vector2(20f, 0f), inventory.pos + new Vector2(40f, 0f) }, inventory.InventorySymbols.Select(s => s.GetPosition()));
    }

    [Fact]
    public void NativeAlertWithoutUser32IsLogged()
    {
        int logged = fixture.Log.Count;
        NativeWinAlert.Error("Player was not found or is missing", "Rain World");
        // Only lines logged by this call are checked, and exactly one of them must mention user32.
        Assert.Contains("user32", fixture.Log.Skip(logged).Single());
    }
}
