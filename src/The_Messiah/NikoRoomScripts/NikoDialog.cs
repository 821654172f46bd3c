/*
 * Room object that shows a list of lines in a HUD dialog box, replacing <Username> in each with
 * the Steam persona name. It counts frames only while the first player is realized and in this
 * room. The cutscene type freezes the player at frame 65, blinks them at 115 and queues all lines
 * at 140. After frame 150, once the box has no messages, it restores blink and control and
 * destroys itself. The controllable type queues all lines at frame 20 and destroys itself at once,
 * leaving the box to play on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using Steamworks;
using The_Messiah.NikoHooks.Dialog;

namespace The_Messiah.NikoRoomScripts
{
    public class NikoDialog : UpdatableAndDeletable
    {
        HUD.DialogBox dialog;
        readonly List<string> texts;
        /// <summary>
        /// Advances only on Updates where the first player is present in this room, so all timings
        /// pause while the player is away.
        /// </summary>
        int counter = 0;
        readonly NikoDialogScripts.TypeOfDialog dialogType;
        public NikoDialog(Room room, List<string> dialog, NikoDialogScripts.TypeOfDialog dialogType = NikoDialogScripts.TypeOfDialog.CutseceneType) 
        { 
            texts = dialog;
            this.room = room;
            this.dialogType = dialogType;
            Debug.Log("Created Niko Dialog");
        }

        public override void Update(bool eu)
        {
            base.Update(eu);
            Player p = null;

            if(room.game.Players.Count > 0)
            {
                p = room.game.Players[0].realizedCreature as Player;
            }

            if(p != null && room.game.Players[0].Room == room.abstractRoom)
            {
                if(dialogType == NikoDialogScripts.TypeOfDialog.CutseceneType)
                {
                    if (counter == 65)
                    {
                        p.controller = new ArenaGameSession.PlayerStopController();

                    }
                    if(counter == 115) 
                    {
                        p.Blink(10000);
                    }
                    if (counter == 140)
                    {
                        // Reuses a box this object already made; any exception while queuing is
                        // caught and ignored, leaving the box with whatever lines were already
                        // added.
                        if (dialog == null) dialog = p.room.game.cameras[0].hud.InitDialogBox();
                        try
                        {
                            foreach(string t in texts)
                            {
                                string txt = Regex.Replace(t, "<Username>", SteamFriends.GetPersonaName());
                                dialog.NewMessage(txt, 30);
                            }

                        }
                        catch
                        {
                            
                        }
                    }
                    // Because all lines are queued at frame 140, this end condition is met once
                    // the box has shown every message and its queue is empty.
                    if (counter > 150 && (dialog.messages.Count == 0 | dialog == null))
                    {
                        Debug.Log("Why the fuck are you only working if video game like this");
                        (p.graphicsModule as PlayerGraphics).blink = 1;
                        p.controller = null;
                        Destroy();
                    }
                }
                else if (dialogType == NikoDialogScripts.TypeOfDialog.Controllable)
                {
                    if(counter == 20)
                    {
                        if (dialog == null) dialog = p.room.game.cameras[0].hud.InitDialogBox();
                        try
                        {
                            foreach (string t in texts)
                            {
                                string txt = Regex.Replace(t, "<Username>", SteamFriends.GetPersonaName());
                                dialog.NewMessage(txt, 30);
                            }

                        }
                        catch
                        {

                        }
                        Destroy();
                    }
                }
                counter++;
            }
        }
    }
}
