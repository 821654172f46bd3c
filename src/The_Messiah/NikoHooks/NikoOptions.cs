/*
 * Remix options page with four boolean configurables bound in the constructor and shown as
 * labelled checkboxes on one Settings tab. Turning off the first checkbox greys out the Oneshot
 * checkbox and forces its value to false, so Oneshot can only be switched on while True Oneshot
 * death is on. The static fields are assigned by the instance constructor, so they hold the
 * configurables of the most recently constructed NikoOptions.
 */
using Steamworks;
using RWCustom;
using UnityEngine;
using Menu.Remix.MixedUI;
using The_Messiah.NikoHooks.Dialog;



namespace The_Messiah.NikoHooks
{
    internal class NikoOptions : OptionInterface
    {
        public static Configurable<bool> TrueOneshotDeath;
        public static Configurable<bool> NightMode;
        public static Configurable<bool> Oneshot;
        public static Configurable<bool> LightbulbDiff;

        public NikoOptions()
        {
            // The keys are the saved identifiers and do not match the field names; changing a key
            // orphans any value already saved under it.
            TrueOneshotDeath = config.Bind<bool>("oneshottruedeath", true);
            Oneshot = config.Bind<bool>("trulyoneshot", false);
            NightMode = config.Bind<bool>("plrNameOneshot", true);
            LightbulbDiff = config.Bind<bool>("oneshotfuckmejustgetbetteratthegameyoupussylightbulb", false);
        }

        /// <summary>
        /// Exposes the inherited Translate to code outside the options interface.
        /// </summary>
        public static string BPTranslate(string t)
        {
           return Translate(t);
        }

        /// <summary>
        /// Kept as a field so the value-changed handler on the first checkbox can grey it out and
        /// clear it.
        /// </summary>
        OpCheckBox Oneshotop;
        public override void Initialize()
        {
            base.Initialize();
            Tabs = new OpTab[]
            {
                new OpTab(this, "Settings")
            };
            
            var OneShotDeath = new OpCheckBox(TrueOneshotDeath, new Vector2(15f, 530f));
            Oneshotop = new OpCheckBox(Oneshot, new Vector2(15f, 450f));
            var NightmodeOp = new OpCheckBox(NightMode, new Vector2(15f, 490f));

            var LightbulbdiffOp = new OpCheckBox(LightbulbDiff, new Vector2(15f, 410f));

            // The value arrives as a string, hence the comparison with "false"; both the checkbox
            // and the configurable are cleared, so Oneshot cannot stay on while this is off.
            OneShotDeath.OnValueChanged += (config, value, oldValue) =>
            {
                if (value == "false")
                {
                    Oneshotop.greyedOut = true;
                    Oneshotop.SetValueBool(false);
                    Oneshot.Value = false;
                }
                else
                    Oneshotop.greyedOut = false;
            };


            // Each label sits 30 units right of its checkbox at the same y and shares its
            // bumpBehav, so the pair reacts together.
            Tabs[0].AddItems(
               OneShotDeath,
               new OpLabel(45f, 530f, BPTranslate("True Oneshot death"), false)
               {
                   description = BPTranslate("Toggle if the game pulls a oneshot when the lightbulb breaks."),
                   bumpBehav = OneShotDeath.bumpBehav
               },
               NightmodeOp,
               new OpLabel(45f, 490f, BPTranslate("Night mode"), false)
               {
                   description = BPTranslate("If you want the lightbulb to be useful, always."),
                   bumpBehav = NightmodeOp.bumpBehav
               },
               Oneshotop,
               new OpLabel(45f, 450f, BPTranslate("Oneshot"), false)
               {
                   description = BPTranslate("For the bold, worthy, and those who have nothing to lose."),
                   bumpBehav = Oneshotop.bumpBehav
               },
               LightbulbdiffOp,
               new OpLabel(45f, LightbulbdiffOp.PosY, BPTranslate("Lightbulb difficulty"), false)
               {
                   description = BPTranslate("Toggle if the lightbulb is easier to carry or not"),
                   bumpBehav = LightbulbdiffOp.bumpBehav
               }
           );
        }
    }
}
