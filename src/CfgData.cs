/*
 * Resolves localized tip strings. The first TipsData call loads the tips table and the language
 * config. Every call then recomputes the active language column. It uses the system language when
 * auto mode is on, and the configured language otherwise. GetLanString reads the row for an id
 * from the column named by that language. GetLan reports the language as of the last TipsData
 * call.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class CfgData
{
    static DataTable _TipsData = null;
    public static DataTable TipsData()
    {
        if (_TipsData == null)
        {
            _TipsData = DataManager.GetData("TipsData");
            lang_data = ConfigManager.GetData("LanguageSet");
            // This config value is overwritten a few lines below in the same call, so it never
            // reaches a lookup.
            lan = lang_data["language"].GetString();
        }
        // Auto mode maps only the two Chinese system languages to their own columns. Any other
        // system language falls back to "English".
        if (ApplicationManager.Instance.isAutoLan)
        {
            if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
            {
                lan = "ChineseSimplified";
            }
            else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
            {
                lan = "ChineseTraditional";
            }
            else
            {
                lan = "English";
            }
        }
        else
        {
            lan = ApplicationManager.Instance.Lan.ToString();
        }
        return _TipsData;
    }

    static System.Collections.Generic.Dictionary<string, SingleField> lang_data = new System.Collections.Generic.Dictionary<string, SingleField>();
    static string lan = "English";
    public static string GetLan()
	{
		return lan;
	}

	public static void SetLan(string UILan)
	{
		// Only saves the value under "UILanguage". The active language is left unchanged until
		// TipsData recomputes it.
		PlayerModel.GetInstence().SaveInfoString("UILanguage", UILan);
	}

	public static string GetLanString(string id)
	{
		SingleData data =TipsData().GetLineFromKey(id);
        return data.GetString(lan);
	}

	public static string GetLanString(int id)
	{
		// An int id is looked up as its decimal text, so 12 becomes the key "12".
		return GetLanString(id.ToString());
	}
}
