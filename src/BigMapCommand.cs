/*
 * Turns taps on the big map into video playback. Start subscribes to EasyTouch simple taps. Each
 * tap on a known building button appends a Video2DAction for that building's MP4 to
 * PublicCache._QCARActions, and OnDestroy removes the subscription. The handler reads the last
 * entry of that shared list to tell whether a video action is already on top.
 */
using MELRAZOUnityFoundation;
using UnityEngine;

namespace DorriRo
{
    /// <summary>
    /// Big map command.
    /// </summary>
    public class BigMapCommand : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {
            SubscribeEvent();
        }

        // Update is called once per frame
        void Update()
        {

        }

        void SubscribeEvent()
        {
            // The static event keeps a reference to this component until the matching removal in
            // OnDestroy; without that removal, taps would still reach this handler after the
            // object is gone.
            EasyTouch.On_SimpleTap += OnBigMapTap;
        }

        void UnsubscribeEvent()
        {
            EasyTouch.On_SimpleTap -= OnBigMapTap;
        }

        /// <summary>
        /// 处理大地图触摸事件
        /// </summary>
        /// <param name="gesture"></param>
        private void OnBigMapTap(Gesture gesture)  //手动方法
        {
            // Ignores taps that hit no object. It also ignores taps while the newest action in the
            // list is named Video2DAction, so a tap does not add a second video on top of one
            // already queued.
            if (gesture.pickedObject == null || (PublicCache._QCARActions != null && PublicCache._QCARActions.Count > 0 && PublicCache._QCARActions[PublicCache._QCARActions.Count - 1].name == "Video2DAction"))
            {
                return;
            }

            if (gesture.pickedObject.name == "TaiHeMenButton")
            {
                PlayVideo("MP4/BigMap_TaiHeMen.mp4");
            }
            else if (gesture.pickedObject.name == "TaiHeDianButton")
            {
                PlayVideo("MP4/BigMap_TaiHeDian.mp4");
            }
            else if (gesture.pickedObject.name == "QianQingGongButton")
            {
                PlayVideo("MP4/BigMap_QianQingGong.mp4");
            }
            else if (gesture.pickedObject.name == "YuHuaYuanButton")
            {
                PlayVideo("MP4/BigMap_YuHuaYuan.mp4");
            }
            else if (gesture.pickedObject.name == "CiNingGongButton")
            {
                PlayVideo("MP4/BigMap_CiNingGong.mp4");
            }
            else if (gesture.pickedObject.name == "ZhenBaoGuanButton")
            {
                PlayVideo("MP4/BigMap_ZhenBaoGuan.mp4");
            }
            else if (gesture.pickedObject.name == "YangXinDianButton")
            {
                PlayVideo("MP4/BigMap_YangXinDian.mp4");
            }
            // Names that match no button fall through to this log with no video queued.
            LogUtil.Log("OnBigMapTap :" + gesture.pickedObject.name);
        }

        private void PlayVideo(string videoPath)
        {
            Video2DAction tAction = Video2DAction.Create("BigMap", videoPath, true);
            // Appending makes this action the last entry, which is the one the tap guard checks.
            PublicCache._QCARActions.Add(tAction);
        }

        void OnDestroy()
        {
            UnsubscribeEvent();
            LogUtil.Log("OnDestroy : " + base.GetType().Name);
        }
    }
}
