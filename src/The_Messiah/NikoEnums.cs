/*
 * Registers the mod's conversation and dream IDs in the game's extensible enums and sets a name
 * string; the fields stay null until InitVaules runs.
 */
using RWCustom;
using MoreSlugcats;

namespace The_Messiah {
    public static class NikoEnums
    {
        public static Conversation.ID Moon_Messiah_First_Conversation;
        public static DreamsState.DreamID NikoDialouge;
        public static string Messiah;

        public static void InitVaules()
        {
            Moon_Messiah_First_Conversation = new Conversation.ID("Moon_Messiah_First_Conversation", true);
            NikoDialouge = new DreamsState.DreamID("NikoDialouge", true);
            Messiah = "messiah";
        }
    }
}
