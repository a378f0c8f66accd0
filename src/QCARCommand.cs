/*
 * Sets up AR tracking. Awake hooks into the scene's Vuforia behaviour; once Vuforia has started, a
 * coroutine loads an image-target data set from app resources, activates it on the object tracker,
 * names each newly created target object and adds an ImageTrackerCommand to it, schedules repeated
 * autofocus and finally publishes QCAR_INIT_FINISHED. An initialization error or a failed data-set
 * load shows a non-cancelable alert whose button loads the Main scene. The public methods toggle
 * the flash, switch the camera and stop or restart the object tracker around camera changes.
 */
using System.Collections;
using MELRAZOUnityFoundation;
using UnityEngine;
using Vuforia;

namespace DorriRo
{
    /**
     * QCARCommand
     * @time 2017年4月1日14:39:19
     */
    public class QCARCommand : MonoBehaviour
    {
        /// <summary>
        /// Published through Messenger only after the data set is active and the loaded targets are
        /// renamed, so subscribers can look target objects up by their new names.
        /// </summary>
        public const string QCAR_INIT_FINISHED = "QCAR_INIT_FINISHED";

        /// <summary>
        /// Holds the data set created in LoadDataSet; it is cleared in OnDestroy.
        /// </summary>
        private DataSet _QCARDataSet;

        private void Awake()
        {
            // If the scene has no Vuforia behaviour, none of the callbacks are registered, so the
            // data set is never loaded and the finish message is never published.
            var vuforiaBehaviour = (VuforiaAbstractBehaviour)FindObjectOfType(typeof(VuforiaAbstractBehaviour));
            if (vuforiaBehaviour != null)
            {
                vuforiaBehaviour.RegisterVuforiaInitializedCallback(OnVuforiaInitialized);
                vuforiaBehaviour.RegisterVuforiaInitErrorCallback(OnVuforiaInitializationError);
                // Loading is tied to the started callback rather than the initialized one, so it
                // runs only after Vuforia has started.
                vuforiaBehaviour.RegisterVuforiaStartedCallback(OnLoadVuforiaDataSet);
            }
        }

        void OnVuforiaInitialized()
        {
            LogUtil.Log("OnVuforiaInitialized....");
        }

        void OnLoadVuforiaDataSet()
        {
            // Runs as a coroutine so the load can end early on failure and wait before publishing
            // the finish message.
            StartCoroutine(LoadDataSet());
        }

        IEnumerator LoadDataSet()
        {
            LogUtil.Log("开始动态加载DataSet数据文件...");

            // Path inside the app's resource storage, matching the STORAGE_APPRESOURCE type passed
            // to Load below.
            string dataSetFilePath = "Marker/TELRONEX-EyeMiao.xml";

            LogUtil.Log("dataSetFilePath = " + dataSetFilePath);

            ObjectTracker objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();

            LogUtil.Log("objectTracker = " + objectTracker);

            // 使用动态创建的数据集
            _QCARDataSet = objectTracker.CreateDataSet();
            // On success the tracker is stopped, the new data set is activated and the tracker is
            // started again, so the activation does not happen while tracking runs.
            if (_QCARDataSet.Load(dataSetFilePath, VuforiaUnity.StorageType.STORAGE_APPRESOURCE))
            {
                //先停止
                objectTracker.Stop();
                //激活生成的新的数据集
                objectTracker.ActivateDataSet(_QCARDataSet);
                //在顺便重启
                objectTracker.Start();
            }
            else
            {
                // 弹出对话框提示
                UIOKAlertView.Create()
                    .SetInfo("缺少Marker数据，请重试！")
                    .SetOKButtonText("确认")
                    .SetOKButtonCallback(() =>
                    {
                        // Returning to Main is the only way out of this alert, because it cannot
                        // be cancelled.
                        Application.LoadLevelAsync("Main");
                    })
                    .SetCancelable(false)
                    .Show();
                // Ends the coroutine after the alert, so on a failed load no target is renamed,
                // autofocus is not scheduled and QCAR_INIT_FINISHED is never published.
                yield return true;
                yield break;
            }

            //重新命名生成的对象(增加image target前缀以及简单识别码)
            var tbs = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours();
            // Only targets still carrying Unity's default name New Game Object are renamed, which
            // picks out those created from the just-loaded data set; targets already named in the
            // scene keep their names and get no ImageTrackerCommand.
            foreach (TrackableBehaviour tb in tbs)
            {
                //如果初始化时没有被赋值过，则为默认值("New Game Object")，就表示遍历到的当前rb没有被赋值过
                if (tb.name == "New Game Object")
                {
                    //动态加载进来的，否则会出现空引用异常
                    tb.gameObject.name = "DynamicImageTarget\t" + tb.TrackableName;
                    //添加场景监听器
                    tb.gameObject.AddComponent<ImageTrackerCommand>();
                }
            }

            // 对焦相机
            InvokeRepeating("AutoFocusCamera", 1, 6);

            // The first autofocus call comes 1 second after it is scheduled and then every 6
            // seconds, while this 0.8 second wait delays the finish message.
            yield return new WaitForSeconds(0.8f);
            //数据集加载完成之后，发布消息
            Messenger.Publish(QCAR_INIT_FINISHED);
            LogUtil.Log("结束动态加载DataSet数据文件...");
        }

        /// <summary>
        /// INIT_SUCCESS is filtered out here, so only real error codes lead to the log entry and
        /// the alert.
        /// </summary>
        void OnVuforiaInitializationError(VuforiaUnity.InitError initError)
        {
            //如果没有错误，则直接跳过
            if (initError != VuforiaUnity.InitError.INIT_SUCCESS)
            {
                // call errorcode functin 
                SetErrorCode(initError);
            }
        }

        /**
         * set Error code, Get the messages indicating what's wrong 
         **/
        void SetErrorCode(VuforiaUnity.InitError errorCode)
        {
            // Fallback text for codes the switch does not match; the chosen text goes only to the
            // log, while the user always sees the same fixed alert message.
            string errMsg = "Vuforia InitError";
            switch (errorCode)
            {
                // the App is Running on a device which is not docked with required external hardware.
                case VuforiaUnity.InitError.INIT_EXTERNAL_DEVICE_NOT_DETECTED:
                    errMsg = "Failed to initialize Vuforia because this device is not docked with required external hardware.";
                    break;
                // App key is missing
                case VuforiaUnity.InitError.INIT_LICENSE_ERROR_MISSING_KEY:
                    errMsg = "Vuforia App key is missing. Please get a valid key, by logging into your account at developer.vuforia.com and creating a new project";
                    break;
                // Invalid App key
                case VuforiaUnity.InitError.INIT_LICENSE_ERROR_INVALID_KEY:
                    errMsg = "Invalid Key used. Please make sure you are using a valid Vuforia App Key";
                    break;
                // Unable to Contact Server
                case VuforiaUnity.InitError.INIT_LICENSE_ERROR_NO_NETWORK_TRANSIENT:
                    errMsg = "Unable to contact server. Please try again later.";
                    break;
                // no Network available
                case VuforiaUnity.InitError.INIT_LICENSE_ERROR_NO_NETWORK_PERMANENT:
                    errMsg = "No network available. Please make sure you are connected to the internet.";
                    break;
                // expired or cancelled subscription
                case VuforiaUnity.InitError.INIT_LICENSE_ERROR_CANCELED_KEY:
                    errMsg = "This App license key has been cancelled and may no longer be used. Please get a new license key.";
                    break;
                // invalid Product type
                case VuforiaUnity.InitError.INIT_LICENSE_ERROR_PRODUCT_TYPE_MISMATCH:
                    errMsg = "Vuforia App key is not valid for this product. Please get a valid key, by logging into your account at developer.vuforia.com and choosing the right product type during project creation";
                    break;
                // Failed to initialize Vuforia because this device is not supported.
                case VuforiaUnity.InitError.INIT_DEVICE_NOT_SUPPORTED:
                    errMsg = "Failed to initialize Vuforia because this device is not supported.";
                    break;
                // generic error
                case VuforiaUnity.InitError.INIT_ERROR:
                    errMsg = "Failed to initialize Vuforia.";
                    break;
            }

            LogUtil.Log("Vuforia Init Error : " + errMsg);

            UIOKAlertView.Create()
                         .SetInfo("AR初始化失败，请重试！")
                         .SetOKButtonText("确认")
                         .SetOKButtonCallback(() => Application.LoadLevelAsync("Main"))
                         .SetCancelable(false)
                         .Show();
        }

        /**
         * @function 设置闪光灯是否打开
         **/
        public bool SetFlashLight(bool open)
        {
            // Passes through Vuforia's result, so false means the torch mode could not be set.
            return CameraDevice.Instance.SetFlashTorchMode(open);
        }

        /**
         * @function 切换摄像头方向
         * @param direction 摄像头方向
         * @time 2016年10月8日17:29:23
         **/
        public bool ChangeCameraDirection(CameraDevice.CameraDirection direction)
        {
            // The result reflects only whether Init succeeded for the new direction; Start is
            // still called when Init fails.
            bool ok = false;

            // Remembers whether an active tracker was stopped, so tracking is restarted only if it
            // was running before the switch.
            var reStart = this.StopRunningObjectTracker();

            //先停止摄像头
            CameraDevice.Instance.Stop();
            //反初始化摄像头
            CameraDevice.Instance.Deinit();
            //初始化并启动摄像头
            if (CameraDevice.Instance.Init(direction))
            {
                ok = true;
            }
            //启动摄像头
            CameraDevice.Instance.Start();

            //追踪
            if (reStart)
            {
                // The tracker is restarted only after the camera has been started again.
                this.RestartRunningObjectTracker();
            }

            return ok;
        }

        /**
         * @function 停止当前视角下的追踪
         * @return 是否停止成功
         **/
        public bool StopRunningObjectTracker()
        {
            var ok = false;
            ObjectTracker objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            // Returns false when there is no object tracker or it is already stopped, which
            // callers read as nothing to restart.
            if (objectTracker != null && objectTracker.IsActive)
            {
                objectTracker.Stop();
                ok = true;
            }

            return ok;
        }

        /**
         * @function 重新启动追踪
         * @return 重启是否成功
         **/
        public bool RestartRunningObjectTracker()
        {
            var ok = false;
            ObjectTracker objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            // Acts only on an inactive tracker; it returns false for a missing or already active
            // tracker and otherwise returns the tracker's Start result.
            if (objectTracker != null && !objectTracker.IsActive)
            {
                ok = objectTracker.Start();
            }

            return ok;
        }

        /**
         * @function 将相机重置到后置视角下
         * @time 2016年10月12日10:30:03
         **/
        public void ResetCameraFacingToBack()
        {
            // Same stop, reinitialize and restart sequence as ChangeCameraDirection, but fixed to
            // the back camera and without checking whether Init succeeds.
            bool reStart = this.StopRunningObjectTracker();

            CameraDevice.Instance.Stop();
            CameraDevice.Instance.Deinit();
            CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK);
            CameraDevice.Instance.Start();

            if (reStart)
            {
                this.RestartRunningObjectTracker();
            }
        }

        /**
         * @function 自动对焦相机
         **/
        public void AutoFocusCamera()
        {
            try
            {
                // Any exception from setting continuous autofocus is caught and only logged, so
                // this repeated call never throws.
                CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
            }
            catch
            {
                LogUtil.Log("自动对焦相机失败.....");
            }
        }

        void OnDestroy()
        {
            // Stops the repeating autofocus scheduled in LoadDataSet, which is scheduled only
            // after a successful data-set load.
            if (IsInvoking("AutoFocusCamera"))
            {
                CancelInvoke("AutoFocusCamera");
            }
            _QCARDataSet = null;
            LogUtil.Log("OnDestroy : " + this.GetType().Name);
        }
    }
}
