// Stand-in for Vuforia's CameraDevice: the phone camera, its direction, torch and focus.
namespace Vuforia
{
    public class CameraDevice
    {
        public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }

        public static CameraDevice Instance { get; private set; } = new CameraDevice();
        CameraDirection direction = CameraDirection.CAMERA_DEFAULT;
        bool inited, running;

        // An initialised camera is not initialised again: Deinit first.
        public bool Init(CameraDirection cameraDirection)
        {
            if (inited) return false;
            inited = true;
            direction = cameraDirection == CameraDirection.CAMERA_DEFAULT ? CameraDirection.CAMERA_BACK : cameraDirection;
            return true;
        }
        public bool Deinit() { running = inited = false; return true; }
        public bool Start() { running = inited; return running; }
        public bool Stop() { running = false; return inited; }
        /// <summary>
        /// Here the torch and focus arguments are ignored and each call only reports whether the
        /// camera runs; Vuforia applies the setting.
        /// </summary>
        public bool SetFlashTorchMode(bool on) { return running; }
        public bool SetFocusMode(FocusMode mode) { return running; }
        public CameraDirection GetCameraDirection() { return direction; }
        internal static void Forget() { Instance = new CameraDevice(); }
    }
}
