using System.Collections.Generic;

// This namespace is used as a place to store common methods and structures that are used by more then one class
// If something is placed in this class be sure it is completely unlocked as there is no permissions checks
namespace GarraTo
{
    public static class SSSCommonClass
    {
        /// <summary>
        /// Splits a score string into nine values. The first eight come from two-digit fields at
        /// positions 0 to 15, and everything from position 16 on becomes the ninth. At least 17
        /// characters are needed, and every field must parse, or this throws.
        /// </summary>
        static public int[] BreakScoreString(string scoresstring)
        {
            List<int> traps = new List<int> { };
            traps.Add(int.Parse(scoresstring.Substring(0, 2)));
            traps.Add(int.Parse(scoresstring.Substring(2, 2)));
            traps.Add(int.Parse(scoresstring.Substring(4, 2)));
            traps.Add(int.Parse(scoresstring.Substring(6, 2)));
            traps.Add(int.Parse(scoresstring.Substring(8, 2)));
            traps.Add(int.Parse(scoresstring.Substring(10, 2)));
            traps.Add(int.Parse(scoresstring.Substring(12, 2)));
            traps.Add(int.Parse(scoresstring.Substring(14, 2)));
            traps.Add(int.Parse(scoresstring.Substring(16)));
            return traps.ToArray();
        }
    }
}
