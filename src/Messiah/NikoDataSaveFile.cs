/*
 * Keeps a small text file in RainWorld_Data with five "key = value" lines. SaveNikoFile fills a
 * template with Plugin's checksum and the given values and overwrites the file; GetNikoFile
 * returns the file's lines, or an empty array if the file is missing.
 */
using System.IO;
using System;
using System.Text.RegularExpressions;

namespace Messiah
{
    public class NikoDataSaveFile
    {
        static string nikopath = string.Concat("RainWorld_Data", Path.DirectorySeparatorChar.ToString(), "Character_messiah.data");
        /// <summary>
        /// Writes one line per value: Checksum, Karma, Cycle, Winstate and Inventory.
        /// </summary>
        public static void SaveNikoFile(int Karma = 0, int cycle = 0, bool winstate = false, string inventory = "")
        {
            string niko = Plugin.currentnikochecksum.ToString();

            string saveData;

            // Lines are joined with CRLF, which File.ReadAllLines in GetNikoFile splits back into
            // five entries.
            saveData = "Checksum = <code>\r\nKarma = <grip>\r\nCycle = <cyc>\r\nWinstate = <winstate>\r\nInventory = <inven>";
            // The patterns have no regex metacharacters, so each call is a plain text swap. With
            // default arguments the file reads Karma = 0, Cycle = 0, Winstate = False and an empty
            // Inventory.
            saveData = Regex.Replace(saveData, "<code>", niko);
            saveData = Regex.Replace(saveData, "<grip>", Karma.ToString());
            saveData = Regex.Replace(saveData, "<cyc>", cycle.ToString());
            saveData = Regex.Replace(saveData, "<winstate>", winstate.ToString());
            saveData = Regex.Replace(saveData, "<inven>", inventory);

            File.WriteAllText(nikopath, saveData);
        }

        public static string[] GetNikoFile()
        {
            if(File.Exists(nikopath))
                return File.ReadAllLines(nikopath);
            return new string[0];
        }
    }
}
