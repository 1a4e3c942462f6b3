using System.Collections.Generic;

/// <summary>
/// The text table (Resources Table/Text: id, zh_CN text and en_US text, tab separated, "\n" for a
/// line break) and the language shown, which follows the user mate "lang" (zh_CN when unset).
/// </summary>
public class ChartManager
{
    private static ChartManager instance;

    /// <summary>
    /// The texts on screen shown by id; they are updated when the language changes.
    /// </summary>
    public static List<UIText> uITexts = new List<UIText>();

    private static readonly string[] langs = { "zh_CN", "en_US" };
    private Dictionary<string, string[]> texts;
    private int langIndex;

    public static ChartManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ChartManager();
            }
            return instance;
        }
    }

    public void InitTables()
    {
        texts = new Dictionary<string, string[]>();
        foreach (string line in AssetManager.Instance.LoadText("Table/Text").Split('\n'))
        {
            string[] parts = line.TrimEnd('\r').Split('\t');
            if (parts.Length == 3)
            {
                texts[parts[0]] = new string[] { parts[1].Replace("\\n", "\n"), parts[2].Replace("\\n", "\n") };
            }
        }
        // SetLangText keeps the language, so an unset "lang" is stored as zh_CN here.
        SetLangText(PlayerData.GetUserMate("lang"));
    }

    public void SetLangText(string lang)
    {
        langIndex = System.Array.IndexOf(langs, lang) == 1 ? 1 : 0;
        PlayerData.PutUserMate("lang", langs[langIndex]);
    }

    /// <summary>
    /// The text in the current language, or the id itself when the table lacks it.
    /// </summary>
    public string GetTextByID(string id)
    {
        if (texts == null)
        {
            InitTables();
        }
        string[] text;
        return texts.TryGetValue(id, out text) ? text[langIndex] : id;
    }
}
