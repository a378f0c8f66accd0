using UnityEngine;

namespace MELRAZOUnityFoundation
{
    /// <summary>
    /// PlayerPrefs 扩展: bools kept as ints (1 true, 0 false); an unset key reads false.
    /// </summary>
    public static class EXPlayerPrefs
    {
        public static bool GetBool(string key)
        {
            return PlayerPrefs.GetInt(key, 0) != 0;
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
