// Stand-in for I2 Localization (I2.Loc): terms come from Localization.csv next to the program; the language is kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static List<string> _languages;
        private static Dictionary<string, string[]> _terms;

        // Kept in PlayerPrefs under "I2 Language", as the plugin does, so the choice outlives the launch.
        public static string CurrentLanguage
        {
            get => PlayerPrefs.GetString("I2 Language", "English");
            // Stores any string as given, without the plugin's check that the language exists and
            // without relocalizing loaded texts.
            set => PlayerPrefs.SetString("I2 Language", value);
        }

        // Current language's text, else English, else the term itself.
        internal static string Translate(string term)
        {
            Load();
            if (term == null || !_terms.TryGetValue(term, out string[] row))
            {
                return term;
            }
            foreach (string language in new[] { CurrentLanguage, "English" })
            {
                int column = _languages.IndexOf(language) + 1;
                if (column > 0 && column < row.Length && row[column] != "")
                {
                    return row[column];
                }
            }
            return term;
        }

        private static void Load()
        {
            if (_terms != null)
            {
                return;
            }
            _languages = new List<string>();
            _terms = new Dictionary<string, string[]>();
            string path = Path.Combine(AppContext.BaseDirectory, "Localization.csv");
            if (!File.Exists(path))
            {
                return;
            }
            string[][] rows = Array.ConvertAll(File.ReadAllLines(path), line => line.Split(','));
            if (rows.Length == 0)
            {
                return;
            }
            for (int i = 1; i < rows[0].Length; i++)
            {
                _languages.Add(rows[0][i].Trim());
            }
            for (int i = 1; i < rows.Length; i++)
            {
                if (rows[i][0] != "")
                {
                    _terms[rows[i][0]] = rows[i];
                }
            }
        }
    }

    public static class ScriptLocalization
    {
        public static string Get(string Term)
        {
            return LocalizationManager.Translate(Term);
        }
    }
}
