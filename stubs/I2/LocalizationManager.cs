// Stands in for the I2 Localization plug-in: terms read from Resources/I2Languages.csv beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc {
    public static class LocalizationManager {
        const string PrefsKey = "I2 Language";
        static List<string> languages;
        static Dictionary<string, List<string>> terms;

        // The saved language while the table has it, else the table's first language.
        public static string CurrentLanguage {
            get { string l = PlayerPrefs.GetString(PrefsKey, ""); return HasLanguage(l) ? l : languages[0]; }
            set { if (HasLanguage(value)) PlayerPrefs.SetString(PrefsKey, value); }
        }

        public static bool HasLanguage(string name) {
            if (languages == null) UpdateSources();
            return languages.Contains(name);
        }

        // An unknown term, or one without a text in the current language, is shown as the term itself.
        public static string GetTermTranslation(string term) {
            string language = CurrentLanguage;
            int column = languages.IndexOf(language);
            List<string> row;
            if (term == null || !terms.TryGetValue(term, out row) || column >= row.Count || row[column].Length == 0) return term;
            return row[column];
        }

        public static void UpdateSources() {
            List<List<string>> rows = ParseCsv(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv")));
            languages = rows[0].GetRange(1, rows[0].Count - 1);
            terms = new Dictionary<string, List<string>>();
            foreach (List<string> row in rows.GetRange(1, rows.Count - 1))
                if (row[0].Length > 0) terms[row[0]] = row.GetRange(1, row.Count - 1);
        }

        // RFC 4180: quoted fields may hold commas, doubled quotes and line breaks.
        static List<List<string>> ParseCsv(string s) {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < s.Length; i++) {
                char c = s[i];
                if (quoted) {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < s.Length && s[i + 1] == '"') { field.Append('"'); i++; }
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
                else if (c == '\n') { row.Add(field.ToString()); field.Clear(); rows.Add(row); row = new List<string>(); }
                else if (c != '\r') field.Append(c);
            }
            if (field.Length > 0 || row.Count > 0) { row.Add(field.ToString()); rows.Add(row); }
            return rows;
        }
    }

    public static class ScriptLocalization {
        public static string Get(string term) { return LocalizationManager.GetTermTranslation(term); }
    }
}
