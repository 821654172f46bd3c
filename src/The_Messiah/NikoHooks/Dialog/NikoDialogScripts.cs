/*
 * Plays one-off lines of inner dialog for the Messiah save slot when the first player's room
 * becomes the viewed room. Init hooks Room.NowViewed. The handler runs the original method first,
 * then walks an else-if chain that matches four room names, a pair of rooms gated on a
 * conversation counter, and any zero-gravity room. On a match, if that branch's static flag is
 * still false and the save slot is Messiah, it sets the flag and adds a NikoDialog holding its
 * lines. The flags are private and are only ever set to true here, so each set of lines plays at
 * most once per run of the program, even across games.
 */
using The_Messiah.NikoRoomScripts;
using System.Collections.Generic;
using Messiah;

namespace The_Messiah.NikoHooks.Dialog
{
    public class NikoDialogScripts
    {
        /// <summary>
        /// Passed to NikoDialog with each set of lines. The GATE_HI_SH and GATE_DS_SB lines use
        /// CutseceneType; the other four sets use Controllable.
        /// </summary>
        public enum TypeOfDialog
        {
            CutseceneType,
            Controllable
        }

        /// <summary>
        /// One flag per dialog. Each is set to true just before its NikoDialog is added, so viewing
        /// the room again does not replay the lines.
        /// </summary>
        static bool Gate_SH_HI;
        static bool Gate_DS_SB;
        static bool Gate_SS_UW;

        /// <summary>
        /// hasMet5P covers both SS_D07 and SS_L01, so whichever of them is viewed first after the
        /// conversation uses it up.
        /// </summary>
        static bool hasMet5P;
        static bool hasfeltzeroG;

        static bool UW_F01;

        public static void Init()
        {
            // The check runs each time a room is made the viewed room, not only when it loads.
            On.Room.NowViewed += Room_NikoDialogScript;
        }

        private static void Room_NikoDialogScript(On.Room.orig_NowViewed orig, Room self)
        {
            // orig runs first, so the vanilla view logic is finished before any dialog object is
            // added.
            orig(self);
            if (self != null && self.abstractRoom != null && self.game?.Players?.Count > 0)
            {
                // Only player 0's room counts. A room that is viewed while the first player is
                // elsewhere gets no dialog.
                if (self.game.Players[0].Room == self.abstractRoom)
                {
                    UnityEngine.Debug.Log("Checking if Room contains special niko dialog..");

                    // Any ZeroG effect at 0.9 or more marks the room as zero-gravity.
                    bool isZeroGRoom = false;
                    // The loop does not stop at the first match. A ZeroG effect of 0.5 alone
                    // leaves the flag false.
                    foreach (RoomSettings.RoomEffect roomEffect in self.roomSettings.effects)
                    {
                        if (roomEffect.type == RoomSettings.RoomEffect.Type.ZeroG && roomEffect.amount >= 0.9f)
                        {
                            isZeroGRoom = true;
                        }
                    }

                    // At most one dialog starts per view. A name match whose flag is already set
                    // falls through to later branches, so this gate room could still reach the
                    // zero-gravity branch if it had ZeroG at 0.9. A name match with the flag unset
                    // stops the chain even when the slot is not Messiah.
                    if (self.abstractRoom.name == "GATE_HI_SH" && self.game.IsStorySession && !Gate_SH_HI) //Innerchamber, gate_hi (Grid#: 14 9)
                    {
                        // The flag is set only inside this check. Viewing the gate on another slot
                        // leaves the lines available for a Messiah game later in the same run.
                        if (self.game.GetStorySession.saveState.saveStateNumber.value == NikoEnums.Messiah)
                        {
                            UnityEngine.Debug.Log("Fuciing work");
                            Gate_SH_HI = true;
                            List<string> messages = new()
                            {
                               "Niko: ...",
                               "Niko: <Username>.. If you're here..",
                               "Niko: ..Please.. I need you, more than ever..",
                               "Niko: ...",
                               "Niko: I'm scared, <Username>..",
                            };
                            self.AddObject(new NikoDialog(self, messages, TypeOfDialog.CutseceneType));
                        }
                    }
                    else if (self.abstractRoom.name == "GATE_DS_SB" && self.game.IsStorySession && !Gate_DS_SB) //Farm, gate_ds (Grid#: 26 11)
                    {
                        if (self.game.GetStorySession.saveState.saveStateNumber.value == NikoEnums.Messiah)
                        {
                            Gate_DS_SB = true;
                            List<string> messages = new()
                            {
                               "Niko: I'm not sure about this.",
                               "Niko: ..<Username>, if you're there..",
                               "Niko: What do you think I should do?"
                            };
                            self.AddObject(new NikoDialog(self, messages, TypeOfDialog.CutseceneType));
                        }
                    }
                    else if (self.abstractRoom.name == "GATE_SS_UW" && self.game.IsStorySession && !Gate_SS_UW)
                    {
                        if (self.game.GetStorySession.saveState.saveStateNumber.value == NikoEnums.Messiah)
                        {
                            Gate_SS_UW = true;
                            List<string> messages = new()
                            {
                               "Niko: Huh?",
                               "Niko: A gate, all the way up here?",
                               "Niko: What could be up here?"
                            };
                            self.AddObject(new NikoDialog(self, messages, TypeOfDialog.Controllable));
                        }
                    }
                    else if (self.abstractRoom.name == "UW_F01" && self.game.IsStorySession && !UW_F01) //UW, gate_ss (Grid#: 40 8)
                    {
                        if (self.game.GetStorySession.saveState.saveStateNumber.value == NikoEnums.Messiah)
                        {
                            UW_F01 = true;
                            List<string> messages = new()
                            {
                               "Niko: Wow.. I'm high up.",
                               "Niko: I think I can see an another building from here!",
                            };
                            self.AddObject(new NikoDialog(self, messages, TypeOfDialog.Controllable));
                        }
                    }
                    else if ((self.abstractRoom.name == "SS_D07" || self.abstractRoom.name == "SS_L01") && self.game.IsStorySession && self.game.GetStorySession.saveState.miscWorldSaveData.SSaiConversationsHad > 0 && !hasMet5P)
                    {
                        if (self.game.GetStorySession.saveState.saveStateNumber.value == NikoEnums.Messiah)
                        {
                            hasMet5P = true;
                            List<string> messages = new()
                            {
                               "Niko: That guy was sure strange..",
                               "Niko: But at least I know one way to leave this place.",
                               "Niko: ..Even if its.. grim..",
                            };
                            self.AddObject(new NikoDialog(self, messages, TypeOfDialog.Controllable));
                        }
                    }
                    else if (isZeroGRoom && self.game.IsStorySession && !hasfeltzeroG)
                    {
                        if (self.game.GetStorySession.saveState.saveStateNumber.value == NikoEnums.Messiah)
                        {
                            hasfeltzeroG = true;
                            List<string> messages = new()
                            {
                               "Niko: Woah!",
                               "Niko: I'm floating, this is crazy!",
                               "Niko: Its hard to balance myself though!"
                            };
                            self.AddObject(new NikoDialog(self, messages, TypeOfDialog.Controllable));
                        }
                    }
                }
            }   
        }
    }
}
