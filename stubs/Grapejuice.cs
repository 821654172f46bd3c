// Stand-in for the intro-roll mod (examplemaker.grapejuice) that the plug-in calls when it is
// active: it keeps the names the intro roll shows, for the host to read.
using System.Collections.Generic;

namespace Grapejuice
{
    public static class Features
    {
        public static readonly List<string> IntroRollNames = new List<string>();
        public static void AddIntroRollName(string name) => IntroRollNames.Add(name);
    }
}
