/*
 * Forwards a UI button click to a single callback set from outside; SetClickCallBack replaces any
 * earlier callback.
 */
using MELRAZOUnityFoundation;
using UnityEngine;

namespace DorriRo
{
    /// <summary>
    /// 活动行为命令
    /// </summary>
    public class HandCommand : MonoBehaviour
    {
        /// <summary>
        /// Only one callback is kept; passing null turns the click into a no-op.
        /// </summary>
        private System.Action ClickCallBack = null;

        // Use this for initialization
        void Start()
        {

        }

        void Update()
        {

        }

        public void SetClickCallBack(System.Action callBack)
        {
            ClickCallBack = callBack;
        }

        /// <summary>
        /// 点击声首页热门活动按钮触发
        /// </summary>
        public void OnClickHandButton()
        {
            // Clicks before a callback is set, or after OnDestroy clears it, do nothing.
            if (ClickCallBack != null)
            {
                ClickCallBack();
            }
        }

        private void OnDestroy()
        {
            ClickCallBack = null;
            LogUtil.Log("OnDestroy : " + base.GetType().Name);
        }
    }
}
