/*
 * Plays an MP4 file in a panel under the UI Root for a tracked marker, and tears it down when that
 * marker is lost, when the close button is pressed or when playback fails. Create instantiates the
 * prefab and stores the marker, the path and the loop flag. Start, which Unity runs after Create
 * has returned, hands the path and a state callback to the VideoPlayer component and initialises
 * it. From then on the player's state changes drive the action: READY starts playback at the
 * stored seek position, PAUSED and STOPPED keep that position current, and PLAYING reveals the
 * panel with the video texture after a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime;
using MELRAZOUnityFoundation;

namespace DorriRo
{
	/// <summary>
	/// VideoPlayerAction
	/// 在2D图标上播放视频, 在手机摄像头面前显示
	/// </summary>
	public class Video2DAction : QCARAction
    {
		private string MarkerName;									// Marker的名称

		private string MP4FilePath;									// 视频播放路径

		private bool LoopPlay;										// 是否循环播放

		private VideoPlayer MP4VideoPlayer;							// MP4VideoPlayer 脚本

		private Renderer VideoRenderer;								// 视频纹理组件

		public GameObject VideoPanel;								// 视频播放所在的Panel

		/// <summary>
		/// VideoPlayerAction 的工厂方法, 创建对象的唯一方法
		/// </summary>
		/// <returns>The create.</returns>
		/// <param name="trackable">Trackable.</param>
		/// <param name="mp4FilePath">MP4 File path.</param>
		/// <param name="loopPlay">If set to <c>true</c> loop play.</param>
		public static Video2DAction Create(Vuforia.TrackableBehaviour trackable, string mp4FilePath, bool loopPlay)
		{
			return Create(trackable.TrackableName, mp4FilePath, loopPlay);
		}

		public static Video2DAction Create(string markerName, string mp4FilePath, bool loopPlay)
		{
			// The prefab must carry both this component and a VideoPlayer, and its VideoPanel
			// field must be assigned, because Start reads all three.
			GameObject prefab = Resources.Load ("Prefab/Video2DAction", typeof(GameObject)) as GameObject;
			GameObject tempVideoPlayer = Instantiate (prefab);
			tempVideoPlayer.name = "Video2DAction";

			Video2DAction videoPlayerAction = tempVideoPlayer.GetComponent<Video2DAction> ();

			// Without an object named "UI Root" the instance stays at the scene root; passing
			// false keeps the prefab's local layout under the new parent.
			GameObject uiRoot = GameObject.Find ("UI Root");
			if (null != uiRoot) {
				tempVideoPlayer.transform.SetParent (uiRoot.transform, false);
			}

			videoPlayerAction.MarkerName = markerName;
			videoPlayerAction.MP4FilePath = mp4FilePath;
			videoPlayerAction.LoopPlay = loopPlay;

			prefab = null;
			tempVideoPlayer = null;
			uiRoot = null;

			return videoPlayerAction;
		}

		// Use this for initialization
		void Start ()
		{
			MP4VideoPlayer = GetComponent<VideoPlayer> ();
			VideoRenderer = VideoPanel.GetComponent<Renderer>();

			MP4VideoPlayer.MP4VideoFilePath = MP4FilePath;
			MP4VideoPlayer.mStateDelegate = OnPlayerStateChanged;
			MP4VideoPlayer.InitPlayer ();

		}

		void OnPlayerStateChanged(VideoPlayerHelper.MediaState state)
		{
			LogUtil.Log("OnPlayerStateChanged >>>>> state = " + state);

			switch (state)
			{
				case VideoPlayerHelper.MediaState.NOT_READY:
					break;

				case VideoPlayerHelper.MediaState.READY:
					// Play starts from mSeekPosition. That value is 0 after REACHED_END or STOPPED
					// and is the position saved at PAUSED otherwise, so a READY that follows a
					// pause resumes from the pause point.
					MP4VideoPlayer.mVideoPlayer.Play (false, MP4VideoPlayer.mSeekPosition);
					break;
				
				case VideoPlayerHelper.MediaState.REACHED_END:
					// The position is rewound even when looping is off, so a later READY plays
					// from the start.
					MP4VideoPlayer.mSeekPosition = 0.0f;
					
					if (LoopPlay) {
						MP4VideoPlayer.mVideoPlayer.Play (false, MP4VideoPlayer.mSeekPosition);
					}
					break;
				
				case VideoPlayerHelper.MediaState.PAUSED:
					MP4VideoPlayer.mSeekPosition = MP4VideoPlayer.mVideoPlayer.GetCurrentPosition ();
					break;

				case VideoPlayerHelper.MediaState.STOPPED:
					MP4VideoPlayer.mSeekPosition = 0.0f;
					break;

				case VideoPlayerHelper.MediaState.PLAYING:
					// Every PLAYING report starts a new coroutine, including a resume after a
					// pause, and each one shows the panel again and reassigns the same texture.
					StartCoroutine (InitVideoWindowUI ());
					break;

				case VideoPlayerHelper.MediaState.ERROR:
					UIToastAlertView.Create()
						.SetInfo("点击好快呀，休息一会吧...")
						.Show ();
					// After TrackLost destroys this object, the action is also dropped from the
					// shared action list, the same cleanup that OnClickCloseButton does.
					TrackLost();

					PublicCache._QCARActions.Remove(this);
					break;

				default:
					break;
			}
		}

		IEnumerator InitVideoWindowUI ()
		{
			// The panel stays hidden for 0.3 s after playback begins, and the video texture is
			// bound only when the panel is shown.
			yield return new WaitForSeconds (0.3f);
			VideoPanel.SetActive (true);
			VideoRenderer.material.mainTexture = MP4VideoPlayer.mVideoTexture;
			LogUtil.Log("InitVideoWindowUI Success");
		}

		public void OnClickCloseButton()
		{
			TrackLost ();
			PublicCache._QCARActions.Remove (this);
		}

		public override bool TrackLost(string markerName)
		{
			// Any other marker leaves the video running and yields false; a match destroys it and
			// yields true.
			if (markerName != MarkerName) {
				return false;
			}
			TrackLost ();
			return true;
		}

		public override void TrackLost ()
		{
			DestroyImmediate (this.gameObject);
			DestroyImmediate (this);
			LogUtil.Log ("Video2DAction TrackLost..................................");
		}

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
			VideoRenderer = null;
			VideoPanel = null;

			LogUtil.Log("OnDestroy : " + this.GetType().Name);
		}

	}
}
