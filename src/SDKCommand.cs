/*
 * Bridges Unity to an Android native plugin class, calling its static methods with the current
 * activity. Awake sets the frame rate, requests camera permission, copies the bundle name, version
 * name and build code into PublicCache, runs the plugin's init and logout calls once per process,
 * caches an uppercased hash of the device identifier and schedules periodic garbage collection.
 * Requests that need an answer store a callback and call a native method; the matching callback
 * method parses a boolean string reply, invokes the stored callback once and clears it.
 */
using UnityEngine;
using System;
using MELRAZOUnityFoundation;

namespace DorriRo
{
    /**
     * SDK工具封装
     * @time 2017年4月1日14:17:35
     **/
    public class SDKCommand : MonoBehaviour
    {
        /** SDK 成功回调 **/
        public delegate void BoolDelegate(bool success);

        /// <summary>
        /// Only one pending callback of each kind is kept, so a second request before the reply
        /// replaces the first callback.
        /// </summary>
        private BoolDelegate CheckCameraDelegate;
        private BoolDelegate CaptureCameraDelegate;
        private AndroidJavaClass mAjc;
        private AndroidJavaObject mAjo;
        private AndroidJavaClass mSdkjc;

        /// <summary>
        /// Static so it survives scene reloads and new instances of this component, which keeps the
        /// native init and logout calls from running again.
        /// </summary>
        private static bool _IsRunning = false;

        private void Awake()
        {
            Application.targetFrameRate = 30;

            mAjc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            mAjo = mAjc.GetStatic<AndroidJavaObject>("currentActivity");
            mSdkjc = new AndroidJavaClass("cn.melrazo.unity.plugin.ANDNativeSDK");
            /** 请求相机权限 **/
            IsAllowCamera((bool success) => { });
            PublicCache._AppVerBundle = mSdkjc.CallStatic<string>("SDKBundleName", mAjo);
            PublicCache._AppVerName = mSdkjc.CallStatic<string>("SDKVersionName", mAjo);
            PublicCache._AppVerBuild = mSdkjc.CallStatic<string>("SDKBuildCode", mAjo);
            //初始化淘宝SDK
            if (!_IsRunning)
            {
                mSdkjc.CallStatic("SDKInitTaoBaoSDK", mAjo);
                mSdkjc.CallStatic("SDKLogoutTaoBao", mAjo);
            }
            _IsRunning = true;

            string deviceuuid = null;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (deviceuuid == null || deviceuuid.Length <= 0)
                {
                    deviceuuid = SystemInfo.deviceUniqueIdentifier;
                    LogUtil.Log("SDKCommand IOS 接口没有正确返回UUID！");
                }
            }
            else
            {
                deviceuuid = SystemInfo.deviceUniqueIdentifier;
            }

            // The identifier is hashed and uppercased before caching, so other code sees only the
            // hashed form.
            PublicCache._DeviceUUID = SecurityUtil.MD5String(deviceuuid).ToUpper();

            LogUtil.Log("SDKCommand 设备唯一识别码：" + PublicCache._DeviceUUID);

            // AutoGC first runs 5 seconds after Awake and then every 30 seconds until OnDestroy
            // cancels it.
            InvokeRepeating("AutoGC", 5.0f, 30.0f);

        }

        void AutoGC()
        {
            // 清空多余的资源
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            // Collecting, waiting for finalizers and then collecting again also reclaims objects
            // that were only released when their finalizers ran.
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
            LogUtil.Log("=============AutoGC=============");
        }

        /**
         * @function 检查是不是小米MIUI手机
         * @return 是个是小米手机，否不是小米手机
         **/
        public bool CheckIsMIUIDevice()
        {
            string result = mSdkjc.CallStatic<string>("SDKIsMIUIDevice", mAjo);
            // Exact, case-sensitive comparison: only the string True gives true, so true, False or
            // null all give false.
            if (result == "True")
            {
                return true;
            }

            return false;
        }

        /**
         * @function 检查相机权限
         **/
        public void IsAllowCamera(BoolDelegate callBack)
        {
            CheckCameraDelegate = callBack;
            mSdkjc.CallStatic("SDKIsAllowCamera", mAjo);
        }

        /**
         * @function 检查Android系统，Assets目录下是否存在某个文件
         * @param filename 文件名称，需包含文件后缀
         * @return 是否存在，true 存在，false 不存在
         **/
        public bool IsAndroidHasAssetsFile(string filename)
        {
            // Any nonzero reply counts as present, so 1 and -1 both return true and only 0 returns
            // false.
            int ok = mSdkjc.CallStatic<int>("SDKCheckAssetsFile", mAjo, filename);
            if (ok == 0)
            {
                return false;
            }
            return true;
        }

        public void InstallAPK(string filename)
        {
            mSdkjc.CallStatic("SDKInstallAPK", mAjo, "file://" + filename);
        }

        /**
         * @function 相机权限回调
         **/
        void OnIsAllowCameraCallBack(string message)
        {
            // Boolean.Parse accepts True or False in any letter case and throws FormatException on
            // any other text, so a malformed reply throws before the callback is invoked or
            // cleared.
            bool ok = Boolean.Parse(message);

            if (ok)
            {
                LogUtil.Log("SDKCommand Callback==========>>>相机权限 TRUE");
            }
            else
            {
                LogUtil.Log("SDKCommand Callback==========>>>相机权限 FALSE");
            }

            if (CheckCameraDelegate != null)
            {
                CheckCameraDelegate(ok);
            }

            // Cleared after use so a request's callback fires at most once.
            CheckCameraDelegate = null;
        }

        /**
         * @function 打开手机淘宝详情页
         * @time 2016年4月15日10:02:35
         **/
        public void OpenTaobaoDetailPage(string id)
        {
            mSdkjc.CallStatic("SDKOpenTaoBaoDetailPage", mAjo, id);
        }

        /**
         * @function 保存当前摄像头截图到相册中
         * @time 2016年4月16日14:41:16
         **/
        public void SaveCaptureToPhoto(BoolDelegate callBack, string filepath)
        {
            CaptureCameraDelegate = callBack;
            mSdkjc.CallStatic("SDKSaveCaptureToPhoto", mAjo, filepath);
        }

        /**
         * @function 保存当前摄像头截图到相册中回调
         * @time 2016年4月16日14:45:57
         **/
        void OnSaveCaptureToPhotoCallBack(string message)
        {

            // Same parsing and one-shot callback handling as the camera permission reply.
            bool ok = Boolean.Parse(message);

            if (ok)
            {
                LogUtil.Log("SDKCommand Callback==========>>>保存截图到相册 TRUE");
            }
            else
            {
                LogUtil.Log("SDKCommand Callback==========>>>保存截图到相册 FALSE");
            }

            if (CaptureCameraDelegate != null)
            {
                CaptureCameraDelegate(ok);
            }

            CaptureCameraDelegate = null;
        }

        void OnDestroy()
        {
            // Drops the Java references and any pending callbacks, then cancels the AutoGC
            // schedule if it is still running.
            mAjc = null;
            mAjo = null;
            mSdkjc = null;
            CheckCameraDelegate = null;
            CaptureCameraDelegate = null;
            if (IsInvoking("AutoGC"))
            {
                CancelInvoke("AutoGC");
            }
            Resources.UnloadUnusedAssets();
            LogUtil.Log("SDKCommand OnDestroy");
        }
    }
}
