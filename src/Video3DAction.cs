/*
 * Plays an MP4 file on a panel laid over a tracked image target and scaled to the target's aspect
 * ratio, and removes it when that target is lost or playback fails. Create instantiates the prefab
 * under the target's dynamic object and stores the marker, the path and the loop flag. Start then
 * hands the path and a state callback to the VideoPlayer component and initialises it.
 * OnPlayerStateChanged handles each state the player reports: it starts, rewinds, resumes or
 * reveals the video. On an error it shows a toast, destroys the action and removes it from
 * PublicCache._QCARActions.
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
	/// Video3DAction
	/// 在3D图标上播放视频
	/// </summary>
	public class Video3DAction : QCARAction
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
		public static Video3DAction Create(Vuforia.TrackableBehaviour trackable, string mp4FilePath, bool loopPlay)
		{
			// This is the class's only factory, and it takes the trackable itself because the
			// image target's size is needed for the scale.
			string markerName = trackable.TrackableName;

			GameObject prefab = Resources.Load ("Prefab/Video3DAction", typeof(GameObject)) as GameObject;
			GameObject tempVideoPlayer = Instantiate (prefab);
			tempVideoPlayer.name = "Video3DAction";

			Video3DAction videoPlayerAction = tempVideoPlayer.GetComponent<Video3DAction> ();

			// Looked up as "DynamicImageTarget", a tab, then the marker name. If it is absent, the
			// video keeps the prefab's transform at the scene root and the size is never used.
			GameObject imageTarget = GameObject.Find ("DynamicImageTarget\t" + markerName);
			// The cast runs whether or not the target object was found, and throws
			// InvalidCastException when the trackable's Trackable is not an ImageTarget.
			Vuforia.ImageTarget imageTargetBehaviour = (Vuforia.ImageTarget)trackable.Trackable;
			if (null != imageTarget) {
				tempVideoPlayer.transform.SetParent (imageTarget.transform, false);
				float width = imageTargetBehaviour.GetSize().x;
				float height = imageTargetBehaviour.GetSize().y;
				float max = width > height ? width : height;
				// The longer side of the target maps to 0.1 and the other side keeps the ratio,
				// with x negated to mirror the panel and y fixed at 0.1. A 200 × 100 target gives
				// (-0.1, 0.1, 0.05) and a 100 × 200 target gives (-0.05, 0.1, 0.1). A 0 × 0 size
				// divides zero by zero and yields NaN.
				tempVideoPlayer.transform.localScale = new Vector3 (- (width / max / 10), 0.1f, height / max /10);
			}

			videoPlayerAction.MarkerName = markerName;
			videoPlayerAction.MP4FilePath = mp4FilePath;
			videoPlayerAction.LoopPlay = loopPlay;

			prefab = null;
			tempVideoPlayer = null;
			imageTarget = null;
			imageTargetBehaviour = null;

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
				// Play starts from mSeekPosition, which is 0 after REACHED_END or STOPPED and is
				// the saved position after PAUSED.
				MP4VideoPlayer.mVideoPlayer.Play (false, MP4VideoPlayer.mSeekPosition);
				break;
			
			case VideoPlayerHelper.MediaState.REACHED_END:
				// The position is rewound even when looping is off, so a later READY starts from
				// the beginning.
				MP4VideoPlayer.mSeekPosition = 0.0f;
				
				if (LoopPlay) {
					MP4VideoPlayer.mVideoPlayer.Play (false, MP4VideoPlayer.mSeekPosition);
				}
				break;
			
			case VideoPlayerHelper.MediaState.PAUSED:
				// Unlike Video2DAction, a pause also rebinds the player's texture at full scale,
				// so the panel keeps showing the video texture while paused.
				Material mat = VideoRenderer.material;
				mat.mainTexture = MP4VideoPlayer.mVideoTexture;
				mat.mainTextureScale = Vector2.one;

				// Saving the position here lets the next READY resume from the pause point instead
				// of from the start.
				MP4VideoPlayer.mSeekPosition = MP4VideoPlayer.mVideoPlayer.GetCurrentPosition ();
				break;

			case VideoPlayerHelper.MediaState.STOPPED:
				MP4VideoPlayer.mSeekPosition = 0.0f;
				break;

			case VideoPlayerHelper.MediaState.PLAYING:
				// Each PLAYING report, including a resume after a pause, starts another delayed
				// reveal.
				StartCoroutine (InitVideoWindowUI ());
				break;

			case VideoPlayerHelper.MediaState.ERROR:
				UIToastAlertView.Create()
					.SetInfo("点击好快呀，休息一会吧...")
					.Show ();
				// The toast is shown before TrackLost destroys this object, and afterwards the
				// action is also dropped from the shared action list.
				TrackLost();

				PublicCache._QCARActions.Remove(this);
				break;

			default:
				break;
			}
		}

		IEnumerator InitVideoWindowUI ()
		{
			// The panel becomes visible 0.3 s after playback starts. mainTextureScale is reset to
			// one along with the texture, so the whole video frame covers the panel.
			yield return new WaitForSeconds (0.3f);
			VideoPanel.SetActive (true);
			VideoRenderer.material.mainTexture = MP4VideoPlayer.mVideoTexture;
			VideoRenderer.material.mainTextureScale = Vector2.one;
			LogUtil.Log("InitVideoWindowUI Success");
		}

		public override bool TrackLost(string markerName)
		{
			// Other markers leave the video in place and yield false; a match destroys it and
			// yields true.
			if (markerName != MarkerName) {
				return false;
			}
			TrackLost ();
			return true;
		}

		public override void TrackLost ()
		{
			// 立刻销毁
			DestroyImmediate (this.gameObject);
			DestroyImmediate (this);
			LogUtil.Log ("Video3DAction TrackLost..................................");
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
