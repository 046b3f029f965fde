// Replacement for I2 Localization: a term table read from terms.csv (one column per language); Get gives the current language's text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        /// <summary>The current language's text for the term; a term without text there comes back as written.</summary>
        public static string Get(string Term)
        {
            if (string.IsNullOrEmpty(Term)) return Term;
            var row = LocalizationManager.Row(Term);
            int column = LocalizationManager.Column(LocalizationManager.CurrentLanguage);
            if (row == null || column < 0 || column >= row.Length || row[column].Length == 0) return Term;
            return row[column];
        }
    }

    public static class LocalizationManager
    {
        static List<string> languages;
        static Dictionary<string, string[]> terms;

        /// <summary>Language column used by Get (English until one is chosen); the choice is kept in PlayerPrefs for the next start, and setting it refreshes the active Localize components.</summary>
        public static string CurrentLanguage
        {
            get { return PlayerPrefs.GetString("I2 Language", "English"); }
            set
            {
                PlayerPrefs.SetString("I2 Language", value);
                foreach (var l in UnityEngine.Object.FindObjectsOfType<Localize>()) l.OnLocalize();
            }
        }

        /// <summary>Whether the term table has a column for the language.</summary>
        public static bool HasLanguage(string language) { return Column(language) >= 0; }

        internal static string[] Row(string term) { Load(); return terms.TryGetValue(term, out var row) ? row : null; }
        internal static int Column(string lang) { Load(); return languages.IndexOf(lang); }

        // The file is looked for next to the build output (I2/terms.csv), else next to this source file.
        static void Load([CallerFilePath] string source = "")
        {
            if (terms != null) return;
            terms = new Dictionary<string, string[]>();
            languages = new List<string>();
            var path = Path.Combine(AppContext.BaseDirectory, "I2", "terms.csv");
            if (!File.Exists(path)) path = Path.Combine(Path.GetDirectoryName(source) ?? "", "terms.csv");
            if (!File.Exists(path)) { Debug.LogWarning("I2: no term table at " + path); return; }
            var lines = File.ReadAllLines(path).Where(l => !l.StartsWith("#")).ToArray();
            for (int i = 0; i < lines.Length; i++)
            {
                var cells = Split(lines[i]);
                if (i == 0) { languages.AddRange(cells.GetRange(1, cells.Count - 1)); continue; }
                if (cells.Count > 1 && cells[0].Length > 0) terms[cells[0]] = cells.GetRange(1, cells.Count - 1).ToArray();
            }
        }

        // One CSV line: commas separate cells; a quoted cell may hold commas and "" for a quote.
        static List<string> Split(string line)
        {
            var cells = new List<string>();
            var cell = new System.Text.StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"') { cell.Append('"'); i++; }
                else if (c == '"') quoted = !quoted;
                else if (c == ',' && !quoted) { cells.Add(cell.ToString()); cell.Clear(); }
                else cell.Append(c);
            }
            cells.Add(cell.ToString());
            return cells;
        }
    }

    /// <summary>Shows its term's text in the Text or TMP text on the same object.</summary>
    public class Localize : MonoBehaviour
    {
        [SerializeField] string mTerm;

        public string Term { get { return mTerm; } set { SetTerm(value); } }

        public void SetTerm(string primary)
        {
            mTerm = primary;
            OnLocalize();
        }

        void OnEnable() { OnLocalize(); }

        internal void OnLocalize()
        {
            if (string.IsNullOrEmpty(mTerm)) return;
            var text = ScriptLocalization.Get(mTerm);
            var ui = GetComponent<UnityEngine.UI.Text>();
            if (ui != null) ui.text = text;
            var tmp = GetComponent<TMPro.TMP_Text>();
            if (tmp != null) tmp.text = text;
        }
    }
}
