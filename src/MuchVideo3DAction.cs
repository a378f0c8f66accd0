/*
 * Plays a list of MP4 files one after another on a panel attached to a scene object found by
 * marker name, and moves to the next file when a hand button is tapped. Create instantiates the
 * prefab, parents and scales it, and caches the marker, paths and loop flag. Unity then runs
 * Start, which starts the first path and creates the hidden button. OnPlayerStateChanged drives
 * playback: READY plays from the stored seek position, PAUSED saves it, and PLAYING reveals the
 * panel and button after a short delay. ERROR, or a matching lost marker, destroys the button and
 * this object.
 */
using UnityEngine;
using System.Collections;
using MELRAZOUnityFoundation;

namespace DorriRo
{
    public class MuchVideo3DAction : QCARAction
    {
        //缓存一些属性值
        private string MarkerName;
        private string[] MP4FilePathArray;
        private bool LoopPlay;

        //脚本引用
        private VideoPlayer MP4VideoPlayer;
        private Renderer VideoRenderer;

        //点击按钮
        private GameObject _HandButton;
        private HandCommand _HandCommand = null;

        //视频播放窗口
        public GameObject VideoPanel = null;

        //视频播放索引
        private int CurrentVideoIndex = 0;

        /// <summary>
        /// Time of the last accepted button click, in the units of DateUtil.TimeStamp13. It starts
        /// at 0, so the first click always passes the 1000 gap check.
        /// </summary>
        private long lastClickHandBtnTime = 0L;
        //-----------------------------------------------------------------------
        public static MuchVideo3DAction Create(Vuforia.TrackableBehaviour trackable,  string[] mp4FilePathArray,bool loopPlay)
        {
            string markerName = trackable.TrackableName;
            //实例化当前Action物体
            GameObject prefab = Resources.Load("Prefab/MuchVideo3DAction", typeof(GameObject)) as GameObject;
            GameObject gameObject = Object.Instantiate(prefab);
            gameObject.name = "MuchVideo3DAction";

            MuchVideo3DAction muchVideoAction = gameObject.GetComponent<MuchVideo3DAction>();

            //父窗口只有视频播放窗口有效
            GameObject parentObj = GameObject.Find("DynamicImageTarget\t" + markerName);
            // The cast runs before the null check, so the trackable must be an ImageTarget even
            // when no parent is found.
            Vuforia.ImageTarget imageTarget = (Vuforia.ImageTarget)trackable.Trackable;

            if (null != parentObj)
            {
                gameObject.transform.SetParent(parentObj.transform, false);
                float width = imageTarget.GetSize().x;
                float height = imageTarget.GetSize().y;
                float max = width > height ? width : height;

                // The longer side of the target maps to 0.1 and the other side keeps its ratio,
                // with x negated. For example, width 2 and height 1 give max 2, so x = -0.1, y =
                // 0.1 and z = 0.05.
                gameObject.transform.localScale = new Vector3(-width / max / 10.0f, 0.1f, height / max / 10.0f);
            }

            //缓存一些属性
            muchVideoAction.MarkerName       = markerName;
            muchVideoAction.MP4FilePathArray = mp4FilePathArray;
            muchVideoAction.LoopPlay         = loopPlay;
            //引用清零
            prefab      = null;
            gameObject  = null;
            parentObj   = null;
            imageTarget = null;
            //返回
            return muchVideoAction;
        }
        //-----------------------------------------------------------------------
        void Start()
        {
            MP4VideoPlayer = GetComponent<VideoPlayer>();
            VideoRenderer  = VideoPanel.GetComponent<Renderer>();
            // MP4FilePathArray must hold at least one path, because index 0 is read here.
            MP4VideoPlayer.MP4VideoFilePath = MP4FilePathArray[CurrentVideoIndex];                            //设置第一个播放视频
            // The delegate is set before InitPlayer so that state changes raised during
            // initialisation reach OnPlayerStateChanged.
            MP4VideoPlayer.mStateDelegate = new VideoPlayer.PlayerStateDelegate(OnPlayerStateChanged);  //准备完成后回调
            MP4VideoPlayer.InitPlayer();

            //加载点击按钮
            GameObject prefab = Resources.Load("Prefab/HandButton", typeof(GameObject)) as GameObject;
            _HandButton = Object.Instantiate(prefab);
            // The scene must contain an object named "UI Root", or Find returns null and this line
            // throws.
            _HandButton.transform.SetParent(GameObject.Find("UI Root").transform, false);
            _HandCommand = _HandButton.GetComponent<HandCommand>();
            _HandCommand.SetClickCallBack(OnClickHandButtonCallBack);
            // The button stays hidden until the first PLAYING state runs InitVideoWindowUI.
            _HandButton.SetActive(false);

            //销毁引用
            prefab = null;
        }
        //-----------------------------------------------------------------------
        //手指按钮的点击回调
        private void OnClickHandButtonCallBack()
        {
            long curr = DateUtil.TimeStamp13();
            // A click that comes less than 1000 after the last accepted one is dropped, and the
            // timestamp is not updated.
            if ( (curr - lastClickHandBtnTime) < 1000L )
            {
                return; //模拟IOS双击BUG, 不作重复处理
            }
            lastClickHandBtnTime = curr;

            // The index wraps around. With 3 paths, index 2 becomes 3, which is reset to 0; with a
            // single path the same video is reinitialised.
            CurrentVideoIndex ++;
            if (CurrentVideoIndex >= MP4FilePathArray.Length)
            {
                CurrentVideoIndex = 0;
            }
            // The panel is hidden while the next file loads, and it is shown again only when that
            // file reports PLAYING.
            VideoPanel.SetActive(false);
            MP4VideoPlayer.ReInitPlayer(MP4FilePathArray[CurrentVideoIndex],new VideoPlayer.PlayerStateDelegate(OnPlayerStateChanged));
            LogUtil.Log("OnClickHandButtonCallBack......");
        }
        //-----------------------------------------------------------------------
        //视频回调
        private void OnPlayerStateChanged(VideoPlayerHelper.MediaState state)
        {
            LogUtil.Log("OnPlayerStateChanged >>>>> state = " + state);
            switch (state)
            {
                case VideoPlayerHelper.MediaState.NOT_READY:
                    {

                    }
                    break;

                case VideoPlayerHelper.MediaState.READY:
                    {
                        // Playback resumes from mSeekPosition. PAUSED stores this value, while
                        // STOPPED and REACHED_END reset it to 0.
                        MP4VideoPlayer.mVideoPlayer.Play(false, MP4VideoPlayer.mSeekPosition);
                    }
                    break;

                case VideoPlayerHelper.MediaState.REACHED_END:
                    {
                        // The position is reset to 0 whether or not looping is on, so a later
                        // READY starts from the beginning.
                        MP4VideoPlayer.mSeekPosition = 0.0f;
                        if (LoopPlay)
                        {
                            MP4VideoPlayer.mVideoPlayer.Play(false, MP4VideoPlayer.mSeekPosition);
                        }
                    }
                    break;

                case VideoPlayerHelper.MediaState.PAUSED:
                    {
                        //更新结束前的一帧画面            
                        Material tmpMaterial = VideoRenderer.material;
                        // The current video texture stays on the panel as a still frame while
                        // paused.
                        tmpMaterial.mainTexture = MP4VideoPlayer.mVideoTexture;
                        tmpMaterial.mainTextureScale = new Vector2(1.0f, 1.0f);

                        // The position is saved so that the next READY resumes from this point.
                        MP4VideoPlayer.mSeekPosition = MP4VideoPlayer.mVideoPlayer.GetCurrentPosition();
                    }
                    break;

                case VideoPlayerHelper.MediaState.STOPPED:
                    {
                        MP4VideoPlayer.mSeekPosition = 0.0f;
                    }
                    break;

                case VideoPlayerHelper.MediaState.PLAYING:
                    {
                        // A new delayed coroutine starts on every PLAYING report, including
                        // resumes and each reinitialisation after a click.
                        StartCoroutine(InitVideoWindowUI());
                    }
                    break;

                case VideoPlayerHelper.MediaState.ERROR:
                    {
                        UIToastAlertView.Create().SetInfo("点击好快呀，休息一会吧...").Show();
                        // TrackLost destroys the button and this object. The list removal still
                        // works afterwards because the C# reference stays valid.
                        TrackLost();
                        PublicCache._QCARActions.Remove(this);                       
                    }
                    break;

                default:
                    break;
            }
        }
        //成功加载视频后,播放视频窗口做处理
        IEnumerator InitVideoWindowUI()
        {
            yield return new WaitForSeconds(0.3f);

            //播放第一帧
            VideoPanel.SetActive(true);
            _HandButton.SetActive(true);
            VideoRenderer.material.mainTexture = MP4VideoPlayer.mVideoTexture;
            VideoRenderer.material.mainTextureScale = new Vector2(1.0f, 1.0f);

            LogUtil.Log("InitVideoWindowUI Success");
        }
        //-----------------------------------------------------------------------
        //Marker丢失回调
        public override bool TrackLost(string markerName)
        {
            // Other markers are ignored; the return value tells the caller whether this action
            // handled the loss.
            if ( markerName != MarkerName )
            {
                return false;
            }
            TrackLost();
            return true;
        }
        //-----------------------------------------------------------------------
        //丢失
        public override void TrackLost()
        {
            // Teardown runs in this order: the button's command component, then the button, then
            // this object and component; OnDestroy then releases the material.
            Object.DestroyImmediate(_HandCommand);
            Object.DestroyImmediate(_HandButton);
            Object.DestroyImmediate(this.gameObject);
            Object.DestroyImmediate(this);

            LogUtil.Log("MuchVideo3DAction TrackLost..................................");
        }
        //-----------------------------------------------------------------------
        //销毁
        void OnDestroy()
        {
            // Both are null when the action goes before its Start; reading material made a copy
            // of its own, released here.
            if (VideoRenderer != null)
            {
                VideoRenderer.material.mainTexture = null;
                DestroyImmediate(VideoRenderer.material);
            }
            if (MP4VideoPlayer != null) MP4VideoPlayer.mVideoTexture = null;
            MP4VideoPlayer = null;
            VideoRenderer  = null;
            _HandButton    = null;
            _HandCommand   = null;
            VideoPanel     = null;

            LogUtil.Log("OnDestroy : " + this.GetType().Name);
        }
        //-----------------------------------------------------------------------
    }
}
