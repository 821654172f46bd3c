/*
 * Plays a scripted Moon dialogue by queuing one line at a time into an existing Moon conversation.
 * The given player is frozen with a stop controller from construction until the ENDOFDIALOUGE
 * sentinel is reached. At that point control is restored and the object destroys itself. Lines
 * tagged <NIGHT> are dropped when the NightMode option is off, and shown with the tag stripped
 * when it is on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using The_Messiah.NikoHooks;
using System.Text.RegularExpressions;

namespace The_Messiah.NikoRoomScripts
{

    sealed class LTTMDialouge : UpdatableAndDeletable
    {
        readonly SLOracleBehaviorHasMark.MoonConversation Moon;
        int message = 0;
        readonly Player PlayerThing;
        readonly List<string> dialouge = new List<string>()
        {
            "BSM: Oh, hello little creature.",
            "BSM: It's quite late.<NIGHT>",
            "Niko: Hello!",
            "BSM: Oh! you can speak?",
            "Niko: Yeah!",
            "Niko: Kinda weird you asked me that.",
            "BSM: Oh I'm sorry, it's just most of your kind don't speak to me.",
            "Niko: My.. kind?",
            "Niko: Huh.. I thought I was the only one that fell in...",
            "BSM: What do you mean?",
            "Niko: I'm not from here.",
            "Niko: From what I can remember, I fell into a big portal... which ended with me falling into a dark place not far from here.",
            "Niko: I don't know what or why there was a portal.. But I'm far from home.",
            "BSM: Oh, I'm sorry for you.",
            "Niko: Could you help me get home?",
            "BSM: I wish, but I'm in bad shape.",
            "Niko: Oh..", 
            "Niko: Well, do you know anyone that could help me?",
            "BSM: Hmm..",
            "BSM: There is someone I know, but they're not kind to people like you.",
            "Niko: Who are they?",
            "BSM: They were a old friend of mine named 'Five Pebbles', but they've been trying ot corrupt themself for a while, in a poor attempt for ascension.",
            "Niko: What do you mean by ascension?",
            "BSM: It's a way of finally getting out of the cycle.",
            "BSM: Finally dying.",
            "Niko: Oh..",
            "Niko: But, why would they want that?",
            "BSM: There isn't much left for creatures in this broken ecosystem.",
            "Niko: Huh..",
            "BSM: Maybe Five Pebbles will help you anyways.",
            "BSM: Since to them, it should just be another way of getting rid of you.",
            "Niko: Ok. Thank you",
            "BSM: I wish you the best of luck, Little one.",
            "ENDOFDIALOUGE"
        };

        /// <summary>
        /// Player input is replaced immediately, so the player stays still even before the first
        /// line appears.
        /// </summary>
        public LTTMDialouge(SLOracleBehaviorHasMark.MoonConversation moon, Room room, Player plr)
        {
            Moon = moon;
            PlayerThing = plr;
            this.room = room;
            PlayerThing.controller = new ArenaGameSession.PlayerStopController();
        }

        /// <summary>
        /// Same prefix-to-colour rule as the Pebbles script: the colour is set right after the line
        /// is queued.
        /// </summary>
        void Dialouge(string txt = "ENDOFDIALOUGE")
        {
            Moon.events.Add(new Conversation.TextEvent(Moon, 0, Moon.Translate(txt), 30));
            if (txt.StartsWith("BSM:"))
            {
                Moon.dialogBox.currentColor = new Color(0.9f, 0.85f, 0.6f);
            }
            else if (txt.StartsWith("FP:"))
            {
                Moon.dialogBox.currentColor = new Color(0.4f, 0.85f, 0.75f);
            }
            else if (txt.StartsWith("Niko:"))
            {
                Moon.dialogBox.currentColor = new Color(0.8f, 0.05f, 0.8f);
            }
            else
            {
                Moon.dialogBox.currentColor = new Color(1, 1, 1);
            }
        }

        public override void Update(bool eu)
        {
            base.Update(eu);
            // This checks only that the box is idle, not that the event queue is empty.
            if (!Moon.dialogBox.ShowingAMessage)
            {
                // Skipping a tagged line just advances the index, and the following line is queued
                // in the same Update; e.g. with NightMode off at index 1, the index becomes 2 and
                // "Niko: Hello!" is queued.
                if (Regex.IsMatch(dialouge[message], "<NIGHT>"))
                {
                    if (!NikoOptions.NightMode.Value)
                    {
                        message++;
                    }
                        
                }

                // Any tag left on a kept line is stripped before queuing and before the sentinel
                // check.
                string dialougeTranslated = dialouge[message];
                dialougeTranslated = Regex.Replace(dialougeTranslated, "<NIGHT>", "");

                if (dialougeTranslated != "ENDOFDIALOUGE")
                {
                    Dialouge(dialougeTranslated);
                    message++;
                }
                else
                {
                    // Clearing the controller hands input back to the player before the object is
                    // removed.
                    PlayerThing.controller = null;
                    Destroy();
                }
            }
        }


    }
}
