// Stand-in for Vuforia's VuforiaAbstractBehaviour and VuforiaBehaviour, the ARCamera's script that starts Vuforia.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public abstract class VuforiaAbstractBehaviour : MonoBehaviour
    {
        readonly List<Action> initializedCallbacks = new List<Action>(), startedCallbacks = new List<Action>();
        readonly List<Action<VuforiaUnity.InitError>> initErrorCallbacks = new List<Action<VuforiaUnity.InitError>>();

        public void RegisterVuforiaInitializedCallback(Action callback) { initializedCallbacks.Add(callback); }
        public void RegisterVuforiaInitErrorCallback(Action<VuforiaUnity.InitError> callback) { initErrorCallbacks.Add(callback); }
        public void RegisterVuforiaStartedCallback(Action callback) { startedCallbacks.Add(callback); }

        // INIT_SUCCESS goes to the init-error callbacks too; any other code and nothing starts.
        void Start()
        {
            VuforiaUnity.InitError error = VuforiaHost.InitError;
            foreach (var callback in initErrorCallbacks.ToArray()) callback(error);
            if (error != VuforiaUnity.InitError.INIT_SUCCESS) return;
            foreach (Action callback in initializedCallbacks.ToArray()) callback();
            CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK);
            CameraDevice.Instance.Start();
            TrackerManager.Instance.tracker = new ObjectTracker();
            TrackerManager.Instance.tracker.Start();
            foreach (Action callback in startedCallbacks.ToArray()) callback();
        }

        void OnDestroy()
        {
            if (TrackerManager.Instance.tracker != null) TrackerManager.Instance.tracker.Stop();
            CameraDevice.Instance.Deinit();
            // Both singletons are replaced here, so an instance fetched earlier no longer matches
            // Instance; in Vuforia each Instance stays one object.
            TrackerManager.Forget();
            CameraDevice.Forget();
            initializedCallbacks.Clear(); startedCallbacks.Clear(); initErrorCallbacks.Clear();
        }
    }

    public class VuforiaBehaviour : VuforiaAbstractBehaviour { }
}
