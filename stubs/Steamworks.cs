// Stand-in for Steamworks.NET: the signed-in user's persona name, here the name of the user running
// the process. No Steam client is contacted.
using System;

namespace Steamworks
{
    public static class SteamFriends
    {
        public static string GetPersonaName() => Environment.UserName;
    }
}
