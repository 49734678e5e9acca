/*
 * Maps a fixed set of integer keys to their strings through a static dictionary.
 */
using System.Collections.Generic;

namespace App.Support
{
    /// <summary>
    /// Las cadenas que representan los números
    /// </summary>
    public static class StringPool
    {
        private static readonly Dictionary<int, string> mCadenas = new Dictionary<int, string>
        {
            { 1, "VIEWDIR" },
            { 4159, "*U" },
            { 4164, "\nEl objeto está en una capa bloqueada." },
            { 4582, "VIEWCTR" },
            { 4597, "VIEWSIZE" },
            { 4614, "SCREENSIZE" },
            { 4635, "TARGET" },
            { 4648, "VIEWTWIST" }
        };

        public static string DecodeString(int id)
        {
            // Indexes the dictionary directly, so a key not in the table throws
            // KeyNotFoundException instead of giving null.
            return mCadenas[id];
        }
    }
}
