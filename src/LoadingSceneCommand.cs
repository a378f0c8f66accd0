/*
 * Loads the scene named by PublicCache._CurrentSceneName when this object starts, and on destroy
 * frees unused assets, forces a garbage collection and logs.
 */
using System;
using MELRAZOUnityFoundation;
using UnityEngine;

namespace DorriRo
{
    /**
    * 加载场景窗体
    * @date 2017年3月31日11:13:17
    */
    public class LoadingSceneCommand : MonoBehaviour
    {

        private void Awake()
        {

        }

        // Use this for initialization
        void Start()
        {
            Application.LoadLevel(PublicCache._CurrentSceneName);
        }

        void OnDestroy()
        {
            Resources.UnloadUnusedAssets();
            GC.Collect();
            LogUtil.Log("OnDestroy : " + this.GetType().Name);
        }
    }
}
