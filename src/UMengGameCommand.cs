/*
 * Starts Umeng analytics with an app key and a channel id when the object starts, and only logs on
 * destroy.
 */
using MELRAZOUnityFoundation;
using UnityEngine;

namespace DorriRo
{
    /**
     * 友盟行为统计
     * @time 2017年3月28日16:10:56
     **/
    public class UMengGameCommand : MonoBehaviour
    {
        void Start()
        {
            Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "TELRONEX-APPSTORE");
        }

        void OnDestroy()
        {
            LogUtil.Log("OnDestroy : " + this.GetType().Name);
        }
    }
}
