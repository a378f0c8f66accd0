// Stand-in for the app's Android plug-in cn.melrazo.unity.plugin.ANDNativeSDK: answers from settings the host sets.
using System;
using System.IO;
using com.unity3d.player;
using UnityEngine;

namespace cn.melrazo.unity.plugin
{
    public static class ANDNativeSDK
    {
        public static string BundleName = "com.example.dorriro", VersionName = "1.0.0", BuildCode = "1";
        public static bool IsMIUI, CameraAllowed = true;

        public static string SDKBundleName(AndroidJavaObject activity) { return BundleName; }
        public static string SDKVersionName(AndroidJavaObject activity) { return VersionName; }
        public static string SDKBuildCode(AndroidJavaObject activity) { return BuildCode; }
        public static string SDKIsMIUIDevice(AndroidJavaObject activity) { return IsMIUI ? "True" : "False"; }

        public static int SDKCheckAssetsFile(AndroidJavaObject activity, string filename)
        {
            return File.Exists(Application.streamingAssetsPath + "/" + filename) ? 1 : 0;
        }

        public static void SDKIsAllowCamera(AndroidJavaObject activity)
        {
            UnityPlayer.UnitySendMessage("SDKCommand", "OnIsAllowCameraCallBack", CameraAllowed ? "True" : "False");
        }

        // Copies the capture into persistentDataPath/Photo/.
        public static void SDKSaveCaptureToPhoto(AndroidJavaObject activity, string path)
        {
            string ok = "True";
            try
            {
                string folder = Application.persistentDataPath + "/Photo/";
                Directory.CreateDirectory(folder);
                File.Copy(path, folder + Path.GetFileName(path), true);
            }
            catch (Exception) { ok = "False"; }
            UnityPlayer.UnitySendMessage("SDKCommand", "OnSaveCaptureToPhotoCallBack", ok);
        }

        public static void SDKInitTaoBaoSDK(AndroidJavaObject activity) { Debug.Log("ANDNativeSDK: SDKInitTaoBaoSDK"); }
        public static void SDKLogoutTaoBao(AndroidJavaObject activity) { Debug.Log("ANDNativeSDK: SDKLogoutTaoBao"); }
        public static void SDKInstallAPK(AndroidJavaObject activity, string url) { Debug.Log("ANDNativeSDK: SDKInstallAPK " + url); }
        public static void SDKOpenTaoBaoDetailPage(AndroidJavaObject activity, string id) { Debug.Log("ANDNativeSDK: SDKOpenTaoBaoDetailPage " + id); }
    }
}
