// Stand-in for NGUI's UICamera and Localization: the host's click on a control, and the UI language (kept in PlayerPrefs).
using UnityEngine;

public static class UICamera
{
    public static void Click(GameObject go) { go.SendMessage("OnClick"); }
}

public static class Localization
{
    public static string language
    {
        get { return PlayerPrefs.GetString("Language"); }
        set { PlayerPrefs.SetString("Language", value); }
    }
}
