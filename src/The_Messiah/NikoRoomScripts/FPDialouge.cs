/*
 * Plays a scripted two-speaker dialogue by feeding lines one at a time into an existing Pebbles
 * conversation's event queue and dialog box. Update picks one of two scripts based on whether the
 * save records having met Moon, and it advances only when the box is idle and the queue is empty.
 * Each line's prefix sets the box colour. When it reaches the ENDOFDIALOUGE sentinel, the object
 * destroys itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace The_Messiah.NikoRoomScripts
{

    sealed class FPDialouge : UpdatableAndDeletable
    {
        readonly SSOracleBehavior.PebblesConversation Pebbles;
        /// <summary>
        /// Index of the next line to queue; the same counter indexes whichever script Update picks,
        /// and it is incremented only after a line is queued.
        /// </summary>
        int message = 0;
        /// <summary>
        /// Each script must end with the ENDOFDIALOUGE sentinel; Update stops there, and without it
        /// the index would run past the end of the list.
        /// </summary>
        readonly List<string> dialouge = new List<string>()
        {
            "FP: A little animal, on the floor of my chamber.",
            "Niko: I'm not that little!",
            "FP: Oh? You can speak?",
            "Niko: Yes, I've been trying to find someone to help me.<LINE>You look big enough, and strong enough to help me.",
            "FP: What are you asking of me?",
            "Niko: I'm trying to get home.",
            "FP: I see, I'm unable to help you get home to.. wherever You're from.",
            "Niko: Well, I'm not from this world",
            "FP: ...Sure..",
            "Niko: No really!",
            "FP: Listen, even if You're from another world, I won't be able to help you.",
            "FP: I have nothing for transportation to other worlds.",
            "Niko: Ah man..",
            "FP: But there is something similar.",
            "Niko: Oh what is it?",
            "FP: Ascension. I've noticed you don't have much natural urges to this world, which means You'll be able to leave this world.",
            "Niko: Oh, well how do I do it?",
            "FP: Go to the west past the Farm Arrays, and then down into the earth where the land fissures, as deep as you can reach, where the ancients built their temples and danced their silly rituals.",
            "Niko: Alright, I think I understood most of that.",
            "FP: Best of luck to you, little creature. I must resume my work.",
            "Niko: Thank you!",
            "ENDOFDIALOUGE"
        };
        /// <summary>
        /// Script used when the save records having met Moon; it has the same format and sentinel
        /// as the other.
        /// </summary>
        readonly List<string> dialouge_LTTM = new List<string>()
        {
            "FP: A little animal, on the floor of my chamber.",
            "Niko: I'm not that little!",
            "FP: Oh? You can speak?",
            "Niko: Yes, Someone told me you can help me get home.",
            "FP: Who told you that?",
            "Niko: It.. I didn't get their name..",
            "Niko: But they looked like you, but blue.",
            "FP: It seems you've talked to BSM.",
            "Niko: BSM?",
            "FP: Just call them Moon.",
            "Niko: Ok, well Moon told me you can help me get home.",
            "FP: I see, I'm unable to help you get home to.. wherever You're from.",
            "Niko: Well, I'm not from this world",
            "FP: ...Sure..",
            "Niko: No really!",
            "FP: Listen, even if You're from another world, I won't be able to help you.",
            "FP: I have nothing for transportation to other worlds.",
            "Niko: Ah man..",
            "FP: But there is something similar.",
            "Niko: Oh what is it?",
            "FP: Ascension.",
            "Niko: Oh.. is there anything else, other than ascension?",
            "FP: Not that I know.",
            "Niko: Aw.. alright..",
            "FP: I've noticed you don't have much natural urges to this world, which means You'll be able to leave this world.",
            "FP: Go to the west past the Farm Arrays, and then down into the earth where the land fissures, as deep as you can reach, where the ancients built their temples and danced their silly rituals.",
            "Niko: Alright..",
            "FP: Best of luck to you, little creature. I must resume my work.",
            "Niko: Thanks.",
            "ENDOFDIALOUGE"
        };

        /// <summary>
        /// The caller supplies the conversation whose events and dialog box are driven; no line is
        /// queued until the first Update.
        /// </summary>
        public FPDialouge(SSOracleBehavior.PebblesConversation pebbles, Room room)
        {
            Pebbles = pebbles;
            this.room = room;
        }

        /// <summary>
        /// Queues one text event with the translated line and picks the colour from the
        /// untranslated prefix, e.g. a line starting "Niko:" gets (0.8, 0.05, 0.8) and an
        /// unprefixed line gets white. The default argument is the sentinel text itself.
        /// </summary>
        void Dialouge(string txt = "ENDOFDIALOUGE")
        {
            Pebbles.events.Add(new Conversation.TextEvent(Pebbles, 0, Pebbles.Translate(txt), 30));
            if (txt.StartsWith("BSM:"))
            {
                // The colour is set on the box right after queuing; only one line is queued at a
                // time, so the box shows that line next, in this colour.
                Pebbles.dialogBox.currentColor = new Color(0.9f, 0.85f, 0.6f);
            }
            else if (txt.StartsWith("FP:"))
            {
                Pebbles.dialogBox.currentColor = new Color(0.4f, 0.85f, 0.75f);
            }
            else if (txt.StartsWith("Niko:"))
            {
                Pebbles.dialogBox.currentColor = new Color(0.8f, 0.05f, 0.8f);
            }
            else
            {
                Pebbles.dialogBox.currentColor = new Color(1, 1, 1);
            }
        }

        public override void Update(bool eu)
        {
            base.Update(eu);
            // Only advances when the box is idle and nothing is queued, so exactly one line is
            // queued per finished message.
            if (!Pebbles.dialogBox.ShowingAMessage && Pebbles.events.Count == 0)
            {
                // Re-read on every idle Update, so the save flag decides which list the shared
                // index reads from.
                if (room.game.GetStorySession.saveState.miscWorldSaveData.EverMetMoon)
                {
                    if (dialouge_LTTM[message] != "ENDOFDIALOUGE")
                    {
                        Dialouge(dialouge_LTTM[message]);
                        message++;
                    }
                    else
                    {
                        Destroy();
                    }
                }
                else
                { 
                    // Worked example: the first script has 21 spoken lines, so when message
                    // reaches 21 the entry is the sentinel and the object is destroyed instead of
                    // queuing.
                    if (dialouge[message] != "ENDOFDIALOUGE")
                    {
                        Dialouge(dialouge[message]);
                        message++;
                    }
                    else
                    {
                        // The index is not incremented on the sentinel, so it is never read past.
                        Destroy();
                    }
                }
            }
        }


    }
}
