/*
 * Drives a VideoPlayerHelper as a step-by-step state machine advanced from OnRenderObject, and
 * reports each new state through mStateDelegate. InitPlayer or ReInitPlayer creates the helper and
 * sets CanInit. Later render calls then init and load the file, and wait until the status drops
 * below NOT_READY. Once ready, they build a texture, bind it if the video plays on texture, and
 * from then on poll the status. Pausing the app tears the helper down but keeps the playback
 * position, so the next render calls reload the video and seek back. mStateDelegate is invoked
 * directly, so it must be set before InitPlayer.
 */
using MELRAZOUnityFoundation;
using System.Security.Cryptography;
using UnityEngine;
using Vuforia;

namespace DorriRo
{
    /// <summary>
    /// 视频播放器
    /// </summary>
    public class VideoPlayer : MonoBehaviour
    {

        /// <summary>
        /// Image target size
        /// </summary>
        public Vector3 MarkerSize;

        //Current player current state
        public VideoPlayerHelper.MediaState mCurrentState = VideoPlayerHelper.MediaState.NOT_READY;
        public PlayerStateDelegate mStateDelegate = null;

        /// <summary>
        /// mIsInited, mIsPrepared and isPlayableOnTexture choose which branch OnRenderObject takes:
        /// init and load, then prepare, then poll.
        /// </summary>
        public bool mIsInited = false;
        bool mIsPrepared = false;
        bool mAppPaused = false;
        bool isPlayableOnTexture = false;

        /// <summary>
        /// ReInitPlayer resets this to the same value; it is passed to Load.
        /// </summary>
        private VideoPlayerHelper.MediaType mMediaType =
            VideoPlayerHelper.MediaType.ON_TEXTURE_FULLSCREEN;

        //记录播放启动
        public float mSeekPosition = 0.0f;

        /// <summary>
        /// Target for the video frames, created in InitVideoTexture once the video is ready.
        /// </summary>
        public Texture2D mVideoTexture = null;

        public VideoPlayerHelper mVideoPlayer = null;

        public string MP4VideoFilePath = null;

        public delegate void PlayerStateDelegate(VideoPlayerHelper.MediaState currentState);

        /// <summary>
        /// Until InitPlayer sets this, OnRenderObject returns at once, so the component can exist
        /// before a file path is known.
        /// </summary>
        private bool CanInit = false;

        public void InitPlayer()
        {
            mCurrentState = VideoPlayerHelper.MediaState.NOT_READY;
            mStateDelegate(mCurrentState);

            //播放器帮手的新建和填写文件名称
            mVideoPlayer = new VideoPlayerHelper();
            // Only the file name is set here; Init and Load happen later, in OnRenderObject.
            mVideoPlayer.SetFilename(MP4VideoFilePath);

            CanInit = true;
            LogUtil.Log("mVideoPlayer.SetFilename = " + MP4VideoFilePath);
        }

        /// <summary>
        /// Unloads the current helper and destroys the texture, resets every flag to its starting
        /// value, then runs InitPlayer with the new file and delegate. It needs a helper from an
        /// earlier InitPlayer, since it calls Unload on it directly.
        /// </summary>
        public void ReInitPlayer(string videoFilePath, VideoPlayer.PlayerStateDelegate stateDelegate)
        {
            if (mVideoTexture != null) DestroyImmediate(mVideoTexture);
            mVideoTexture = null;

            mVideoPlayer.Unload();
            mVideoPlayer.Deinit();
            mVideoPlayer = null;

            MP4VideoFilePath = null;
            mStateDelegate = null;

            CanInit = false;
            // Re-enables the component in case an error path disabled it.
            enabled = true;
            mIsInited = false;
            mIsPrepared = false;
            mAppPaused = false;
            isPlayableOnTexture = false;

            //记录播放启动
            mSeekPosition = 0.0f;

            MP4VideoFilePath = videoFilePath;
            mStateDelegate = stateDelegate;
            mCurrentState = VideoPlayerHelper.MediaState.NOT_READY;

            mMediaType = VideoPlayerHelper.MediaType.ON_TEXTURE_FULLSCREEN;

            InitPlayer();
        }

        /// <summary>
        /// Unity calls this after each camera render. Each call advances at most one step, because
        /// the branches form a single if/else chain.
        /// </summary>
        private void OnRenderObject()
        {
            if (!CanInit)
                return;

            if (mAppPaused)
                return;

            if (!mIsInited)
            {
                // The renderer choice is passed to Init here, and to InitVideoTexture when the
                // texture is built.
                bool isMetalRendering = (VuforiaRenderer.Instance.GetRendererAPI() == VuforiaRenderer.RendererAPI.METAL);

                if (!mVideoPlayer.Init(isMetalRendering))
                {
                    LogUtil.Log("Could not initialize video player");

                    mCurrentState = VideoPlayerHelper.MediaState.ERROR;
                    mStateDelegate(mCurrentState);

                    // Unity's overloaded equality makes this check false once the object is
                    // destroyed. This matters if the delegate destroyed the object in response to
                    // ERROR.
                    if (this != null) enabled = false;

                    return;
                }

                // The resume position is not applied through Load's last argument; it is applied
                // later by SeekTo in the prepare branch.
                if (!mVideoPlayer.Load(MP4VideoFilePath, mMediaType, false, 0.0f))
                {
                    LogUtil.Log("Could not load video '" + MP4VideoFilePath +
                        "' for media type " + mMediaType);

                    mCurrentState = VideoPlayerHelper.MediaState.ERROR;
                    mStateDelegate(mCurrentState);

                    if (this != null) enabled = false;

                    return;
                }

                // The next render call moves on to the prepare branch.
                mIsInited = true;
            }
            else if (!mIsPrepared)
            {
                VideoPlayerHelper.MediaState result = mVideoPlayer.GetStatus();

                if (result == VideoPlayerHelper.MediaState.ERROR)
                {
                    LogUtil.Log("Could not load video '" + MP4VideoFilePath + "' for media type " + mMediaType);

                    mCurrentState = VideoPlayerHelper.MediaState.ERROR;
                    mStateDelegate(mCurrentState);

                    if (this != null) enabled = false;
                }
                else if (result < VideoPlayerHelper.MediaState.NOT_READY)
                {
                    bool isMetalRendering = (VuforiaRenderer.Instance.GetRendererAPI() == VuforiaRenderer.RendererAPI.METAL);

                    InitVideoTexture(isMetalRendering);

                    isPlayableOnTexture = mVideoPlayer.IsPlayableOnTexture();

                    if (isPlayableOnTexture)
                    {
                        // The helper writes frames into this texture through its native handle.
                        mVideoPlayer.SetVideoTexturePtr(mVideoTexture.GetNativeTexturePtr());

                        // Example: if the app was paused at 12.5 seconds, mSeekPosition is 12.5,
                        // so after the reload the video seeks to 12.5. A value of 0 leaves
                        // playback at the start.
                        if (mSeekPosition > 0.0f)
                        {
                            mVideoPlayer.SeekTo(mSeekPosition);
                        }
                    }
                    else
                    {
                        // Without texture playback the status is reported once here; later calls
                        // poll it in the final branch.
                        result = mVideoPlayer.GetStatus();

                        mCurrentState = result;
                        mStateDelegate(mCurrentState);
                    }

                    mIsPrepared = true;
                }
            }
            else if (isPlayableOnTexture)
            {
                //Refresh video data for texture
                VideoPlayerHelper.MediaState newStatus = mVideoPlayer.UpdateVideoData();

                // GL.InvalidateState tells Unity to drop its cached render state while frames are
                // being produced outside its own rendering.
                if (newStatus == VideoPlayerHelper.MediaState.PLAYING ||
                  newStatus == VideoPlayerHelper.MediaState.PLAYING_FULLSCREEN)
                {

                    GL.InvalidateState();
                }

                // The delegate fires only when the status changes, not on every render call.
                if (newStatus != mCurrentState)
                {
                    mCurrentState = newStatus;
                    mStateDelegate(mCurrentState);
                }
            }
            else
            {
                // In this mode the status is only polled; UpdateVideoData is not called.
                VideoPlayerHelper.MediaState newStatus = mVideoPlayer.GetStatus();

                if (newStatus == VideoPlayerHelper.MediaState.PLAYING ||
                  newStatus == VideoPlayerHelper.MediaState.PLAYING_FULLSCREEN)
                {

                    GL.InvalidateState();
                }

                if (newStatus != mCurrentState)
                {
                    mCurrentState = newStatus;
                    mStateDelegate(mCurrentState);
                }
            }
        }

        /// <summary>
        /// 初始化修饰
        /// </summary>
        /// <param name="isMetalRendering"></param>
        private void InitVideoTexture(bool isMetalRendering)
        {   
            int videoWidth = mVideoPlayer.GetVideoWidth();
            int videoHeight = mVideoPlayer.GetVideoHeight();

            //校准打造纹理
            if (mVideoTexture != null) DestroyImmediate(mVideoTexture);
            // On Metal the texture is sized to the video in BGRA32; otherwise a 0 by 0 RGB565
            // texture is created, and its native handle is what gets passed to the helper.
            mVideoTexture = isMetalRendering ? new Texture2D(videoWidth, videoHeight, TextureFormat.BGRA32, false) : new Texture2D(0, 0, TextureFormat.RGB565, false);
            mVideoTexture.filterMode = FilterMode.Bilinear;
            mVideoTexture.wrapMode = TextureWrapMode.Clamp;
        }

        //是应用软件暂停
        private void OnApplicationPause(bool pause)
        {
            // Stored first, so OnRenderObject stops stepping while paused even if init never
            // finished.
            mAppPaused = pause;

            // Before init there is nothing to tear down; on resume the next render call simply
            // continues from its current step.
            if (!mIsInited)
                return;

            if (pause)
            {
                mVideoPlayer.OnPause();

                // The position is read before Unload so the prepare branch can seek back to it.
                mSeekPosition = mVideoPlayer.GetCurrentPosition();
                mVideoPlayer.Unload();
                mVideoPlayer.Deinit();

                // Clearing both flags sends the next unpaused render call back through Init and
                // Load.
                mIsInited = false;
                mIsPrepared = false;

                mCurrentState = VideoPlayerHelper.MediaState.NOT_READY;
                mStateDelegate(mCurrentState);
            }
        }

        private void OnDestroy()
        {
            // mVideoPlayer is null when the object goes before its action's Start called InitPlayer.
            if (mVideoPlayer != null)
            {
                mVideoPlayer.Unload();
                mVideoPlayer.Deinit();
            }
            mVideoPlayer = null;

            MP4VideoFilePath = null;
            // With the delegate cleared, no further states are reported after destroy.
            mStateDelegate = null;

            mVideoTexture = null;

            LogUtil.Log("OnDestroy : " + base.GetType().Name);
        }
    }
}
