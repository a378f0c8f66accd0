/*
 * Builds the camera scene UI: Awake starts a coroutine that waits one frame, then creates the
 * camera view and holds it until destroy.
 */
using MELRAZOUnityFoundation;
using System.Collections;
using UnityEngine;

namespace DorriRo
{

    /// <summary>
    /// 摄像机场景命令
    /// </summary>
    public class CameraSceneCommand : MonoBehaviour
    {
        private UIView View = null;

        private void Awake()
        {
            StartCoroutine(StartCameraView());
        }

        IEnumerator StartCameraView()
        {
            yield return true;
            View = UICameraView.Create();
        }

        private void OnDestroy()
        {
            View = null;
            LogUtil.Log("OnDestroy : " + base.GetType().Name);
        }
    }
}
