// Stand-in for NGUI's Localization and UILocalize: key lookup in Resources "Localization" (CSV: KEY,<language>,...) or in a per-language "key = value" text asset named after the language.
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class Localization
{
    static string loaded;
    static Dictionary<string, string> table = new Dictionary<string, string>();

    // The choice is kept in PlayerPrefs "Language", as NGUI does; English until one is picked.
    public static string language
    {
        get { return PlayerPrefs.GetString("Language", "English"); }
        set
        {
            PlayerPrefs.SetString("Language", value);
            Load(value);
            foreach (UILocalize l in Object.FindObjectsOfType<UILocalize>()) l.Localize();
        }
    }

    // Returns the key itself when it has no text, as NGUI does.
    public static string Localize(string key)
    {
        if (key == null) return null;
        Load(language);
        return table.TryGetValue(key, out string v) ? v : key;
    }

    static void Load(string lang)
    {
        if (lang == loaded) return;
        loaded = lang;
        table = new Dictionary<string, string>();
        var csv = Resources.Load<TextAsset>("Localization");
        if (csv != null)
        {
            var lines = new StringReader(csv.text);
            List<string> header = SplitCsv(lines.ReadLine() ?? "");
            int col = header.IndexOf(lang);
            if (col > 0)
            {
                for (string line = lines.ReadLine(); line != null; line = lines.ReadLine())
                {
                    List<string> cells = SplitCsv(line);
                    if (cells.Count > col && cells[0].Length > 0) table[cells[0]] = cells[col].Replace("\\n", "\n");
                }
                return;
            }
        }
        var asset = Resources.Load<TextAsset>(lang);
        if (asset == null) return;
        foreach (string line in asset.text.Split('\n'))
        {
            int eq = line.IndexOf('=');
            if (eq > 0 && !line.StartsWith("//")) table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
        }
    }

    static List<string> SplitCsv(string line)
    {
        var cells = new List<string>();
        var cell = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"') { cell.Append('"'); i++; }
            else if (c == '"') quoted = !quoted;
            else if (c == ',' && !quoted) { cells.Add(cell.ToString()); cell.Clear(); }
            else if (c != '\r') cell.Append(c);
        }
        cells.Add(cell.ToString());
        return cells;
    }
}

// Shows the text of `key` on the UILabel of its object when enabled, when the language changes and when the key is set.
public class UILocalize : MonoBehaviour
{
    [SerializeField] string mKey;

    public string key
    {
        get { return mKey; }
        set { mKey = value; if (isActiveAndEnabled) Localize(); }
    }

    void OnEnable() { Localize(); }

    internal void Localize()
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null && !string.IsNullOrEmpty(mKey)) label.text = Localization.Localize(mKey);
    }
}
