/*
 * Keeps a fixed key-to-text table; GetString returns the stored text, and a key missing from the
 * table throws KeyNotFoundException.
 */
using System.Collections.Generic;
using Kit;

namespace App.Src
{
    /// <summary>
    /// The game's strings, in one language.
    /// </summary>
    public class Language : Singleton<Language>
    {
        private readonly Dictionary<string, string> strings = new Dictionary<string, string>
        {
            {"UI_CARS_BUY", "{0}"},
            {"UI_END_BEST", "Best"}
        };

        public string GetString(string key)
        {
            return strings[key];
        }
    }
}
