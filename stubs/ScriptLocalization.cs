// Stand-in for the I2 Localization plug-in: the text of each term comes from Data/Localization.csv
// (term,text), in the one language the game ships here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        private static Dictionary<string, string> texts;

        /// <summary>
        /// The term's text; a term with no text comes back as it is.
        /// </summary>
        public static string Get(string term)
        {
            if (texts == null)
            {
                texts = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "Data", "Localization.csv")).Skip(1)
                    .Select(line => line.Split(',', 2)).ToDictionary(cells => cells[0], cells => cells[1]);
            }
            return texts.TryGetValue(term, out string text) ? text : term;
        }
    }
}
