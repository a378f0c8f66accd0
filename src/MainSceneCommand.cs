/*
 * Shows the main scene's UI: Awake starts a coroutine that creates the main view one frame later,
 * and OnDestroy drops the held view reference.
 */
using System.Collections;
using System.Collections.Generic;
using MELRAZOUnityFoundation;
using UnityEngine;

namespace DorriRo
{
    /**
     * 主场景命令行
     * @time 2017年6月30日17:58:14
     */
    public class MainSceneCommand : MonoBehaviour
    {

        private UIView View;
        private void Awake()
        {
            StartCoroutine(StartMainView());
        }

        IEnumerator StartMainView()
        {
            // Yielding a plain value pauses the coroutine for one frame, so the view is created on
            // a later frame rather than inside Awake.
            yield return true;

            View = UIMainView.Create();
        }

        void OnDestroy()
        {
            View = null;
            LogUtil.Log("OnDestroy : " + this.GetType().Name);
        }
    }
}
