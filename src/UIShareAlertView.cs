/*
 * Shows a pop-up for sharing to a social platform: each platform button hides the panel and starts
 * a coroutine that reads the local file at ShareImage, shows a loading view for one second, then
 * uploads the bytes. When the upload answers, the loading view is dismissed first, and then the
 * returned fid is appended to the target URL, the share content is set for several platforms and a
 * direct share is sent. A failed upload or an empty fid instead asks whether to retry. Dismissal
 * plays the background tween in reverse, destroys the object after 0.6 seconds, and OnDestroy then
 * runs the stored dismiss callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MELRAZOUnityFoundation;
using Umeng;
using DorriRo;

namespace DorriRo
{
	public class UIShareAlertView : UIView
	{
		private Platform[] _Platforms = { Platform.WEIXIN_CIRCLE, Platform.WEIXIN, Platform.QZONE, Platform.QQ };
		
		private Action            	DismissCallback  = null;

		private String ShareTitle;
		private String ShareContent;
		private String ShareImage;
		private String ShareTargetURL;

		private bool Cancelable = false;

		private  Social.ShareDelegate ShareCallback = null;

		public UIShareAlertView ()
		{
		}

		/// <summary>
		/// Builds the view through UIManager by the name "UIShareAlertView" and casts it, so the
		/// prefab made under that name must carry this component. The setters all return this, so
		/// calls can chain after Create.
		/// </summary>
		public static UIShareAlertView Create ()
		{
			UIShareAlertView uiView = (UIShareAlertView)UIManager.Instance.CreateView ("UIShareAlertView");
			
			uiView.InitView ();
			
			return uiView;
		}

		private void InitView ()
		{
			
		}

		/// <summary>
		/// Sets up the SDK keys and builds ShareCallback, which DirectShare later receives. Status
		/// code 200 is logged as success, and any other code is logged with its error message.
		/// </summary>
		private void Start () {   
			
			Umeng.Social.SetAppKey("YOUR_UMENG_APP_KEY");  
			Umeng.Social.OpenLog(false);
			Umeng.Social.SetQQAppIdAndAppKey("YOUR_QQ_APP_ID","YOUR_QQ_APP_KEY");
			Umeng.Social.SetWechatAppIdAndSecret("YOUR_WECHAT_APP_ID", "YOUR_WECHAT_APP_SECRET"); 

			ShareCallback = new Social.ShareDelegate((Platform platform, int stCode, string errorMsg) =>   
			{   
				if(stCode == 200)
				{
					LogUtil.Log("分享成功");
				}
				else
				{
					LogUtil.Log("分享失败" + errorMsg);
				}
			});
		}

		public UIShareAlertView Show() 
		{
			Transform UIBgSprite = this.gameObject.transform.FindChild("UIContainer/BgSprite");
			TweenScale tweenScale = UIBgSprite.GetComponent<TweenScale> ();
			// Resetting before PlayForward makes the pop-in scale start again from the tween's
			// start value.
			tweenScale.ResetToBeginning ();
			tweenScale.enabled = true;
			tweenScale.PlayForward ();
			
			return this;
		}
		
		public UIShareAlertView SetShareContent(string content) 
		{
			this.ShareContent = content;
			
			return this;
		}

		public UIShareAlertView SetShareTitle(string title) 
		{
			this.ShareTitle = title;
			
			return this;
		}

		public UIShareAlertView SetShareImage(string image) 
		{
			this.ShareImage = image;
			
			return this;
		}

		public UIShareAlertView SetShareTargetURL(string targetURL) 
		{
			this.ShareTargetURL = targetURL;
			
			return this;
		}

		public UIShareAlertView SetDismissCallback(Action callback) 
		{
			this.DismissCallback = callback;
			
			return this;
		}

		public UIShareAlertView Dismiss() 
		{
			return Dismiss(DismissCallback);
		}

		/// <summary>
		/// Replaces the stored callback, so Dismiss() with no argument uses the one from
		/// SetDismissCallback. The callback is not run here but in OnDestroy, after RemoveView
		/// destroys the object.
		/// </summary>
		public UIShareAlertView Dismiss(Action callback) 
		{
			Transform UIBgSprite = this.gameObject.transform.FindChild("UIContainer/BgSprite");
			TweenScale tweenScale = UIBgSprite.GetComponent<TweenScale> ();
			tweenScale.PlayReverse (); 
			
			this.DismissCallback = callback;
			
			StartCoroutine(RemoveView());
			
			return this;
		}


		/// <summary>
		/// 在分享提示框消退后销毁分享框
		/// </summary>
		/// <returns>The view.</returns>
		IEnumerator RemoveView()
		{
			// The wait gives the reverse scale tween time to play before the object is removed.
			yield return new WaitForSeconds (0.6F);
			
			GameObject.DestroyImmediate(this.gameObject);
		}



		// 上传图片，并获取fid, 然后分享到指定平台
		IEnumerator  UploadScreenShotAndShareByPlatform(Platform platform)
		{
			LogUtil.Log ("ShareImage: " + ShareImage);


			LogUtil.Log ("UploadScreenShotAndShareByPlatform...............s");
			// Yielding on the WWW waits until the file is read. Its bytes are then uploaded in the
			// "photo" field under the name "test.jpg".
			WWW www = new WWW ("file:///" + ShareImage);
			yield return www;

			UILoadAlertView loadAlertView = UILoadAlertView.Create().SetInfo("正在准备分享...").Show();
			yield return new WaitForSeconds (1);
			HTTPAPI.UploadScreenShot (new HTTPAPI.HttpDelegate ((HTTPResponseBean httpReps) => {
			         
				// The upload result is handled only inside the loading view's dismiss callback, so
				// that view is gone before the share starts or the retry prompt appears.
				loadAlertView.Dismiss(()=>{
					HandleUploadScreenShot(httpReps, platform);
				});					
				
			}), "photo", www.bytes, "test.jpg");
			LogUtil.Log ("UploadScreenShot...............e");
		}
		
		
		private void HandleUploadScreenShot(HTTPResponseBean httpReps, Platform platform) {
			LogUtil.Log ("httpReps.data = " + httpReps.data);
			LogUtil.Log ("httpReps.desc = " + httpReps.desc);




			if (httpReps.isSuccess) {    // 获取 fid成功， 然后分享到指定平台
				string image = ((string)httpReps.data);
				LogUtil.Log ("fid = " + image);
				// A null or empty fid counts as a failed upload.
				if (image == null || image.Length <= 0) {
					ShareFailNote (platform);
				} else {		 

					// For example, a target URL ending in "?id=1" with fid "42" becomes one ending
					// in "?id=1&fid=42".
					ShareTargetURL = ShareTargetURL + "&fid=" + image; 

					Umeng.Social.SetPlatformShareContent(Umeng.Platform.WEIXIN_CIRCLE, ShareContent, ShareImage, ShareTitle, ShareTargetURL);
					Umeng.Social.SetPlatformShareContent(Umeng.Platform.WEIXIN, ShareContent, ShareImage, ShareTitle, ShareTargetURL);
					Umeng.Social.SetPlatformShareContent(Umeng.Platform.SINA, ShareContent, ShareImage, ShareTitle, ShareTargetURL);
					Umeng.Social.SetPlatformShareContent(Umeng.Platform.QQ, ShareContent, ShareImage, ShareTitle, ShareTargetURL);

					Umeng.Social.DirectShare(platform, ShareContent, ShareImage, ShareCallback);
					// The view is dismissed right after the share call. The share result arrives
					// later through ShareCallback, which only logs it.
					Dismiss();
				}

			} else {
				ShareFailNote(platform);
			}
		}


		// 获取 fid失败， 提示是否重新获取
		private void ShareFailNote(Platform platform)
		{
			// Choosing retry runs the whole coroutine again, reading and uploading the file anew.
			// Choosing cancel dismisses this view.
			UIAskAlertView.Create().SetInfo("分享失败，是否重新分享一次？")
		        .SetCancelButtonText("取消分享")
			.SetOKButtonText("重新分享")
				.SetOKButtonCallback(
				() => {
					StartCoroutine(UploadScreenShotAndShareByPlatform(platform));
				}
			    		)
				.SetCancelButtonCallback(
				() => {
					Dismiss();
				}
			).Show();
		}
		
		public void OnClickWXPYQButton()
		{		
			// Hiding UIContainer removes the panel while the upload runs. The view itself stays
			// alive until Dismiss.
			StartCoroutine(UploadScreenShotAndShareByPlatform(Platform.WEIXIN_CIRCLE));			
			transform.FindChild ("UIContainer").gameObject.SetActive (false);
		}
		
		public void OnClickWXHYButton()
		{			
			StartCoroutine(UploadScreenShotAndShareByPlatform(Platform.WEIXIN));
			transform.FindChild ("UIContainer").gameObject.SetActive (false);
		}
		
		public void OnClickSinaButton()
		{			
			StartCoroutine(UploadScreenShotAndShareByPlatform(Platform.SINA));
			transform.FindChild ("UIContainer").gameObject.SetActive (false);
		}

		public void OnClickQQHYButton()
		{			
			StartCoroutine(UploadScreenShotAndShareByPlatform(Platform.QQ));
			transform.FindChild ("UIContainer").gameObject.SetActive (false);
		}
		
		public void OnClickCancelButton()
		{
			Dismiss();
		}
		
		/// <summary>
		/// Runs the dismiss callback, then clears the fields and removes the view from UIManager.
		/// </summary>
		private void OnDestroy() {

			if(DismissCallback != null) {
				DismissCallback();
			}
			
			DismissCallback  = null;
			
			ShareCallback = null;
			_Platforms = null;
			
			UIManager.Instance.RemoveView(this);
			
			LogUtil.Log ("OnDestroy : " + GetType ().Name);
		}

		
		public UIShareAlertView SetCancelable(bool cancelable) 
		{
			this.Cancelable = cancelable;
			
			return this;
		}
		
		void OnGUI() {
			// The back key only dismisses a cancelable view that is on top. It is ignored if less
			// than PRESS_BACK_SLEEP_TIME has passed, in TimeStamp13 units, since the last press.
			// That timestamp is a static field of UIView, so a press on another view also delays
			// this one.
			if (this.Cancelable
				&& UnityEngine.Input.GetKeyUp(KeyCode.Escape) && UIManager.Instance.IsTopView(this) 
				&& DateUtil.TimeStamp13() - _LastPressBackKeyTime >= PRESS_BACK_SLEEP_TIME) {
				UIView._LastPressBackKeyTime = DateUtil.TimeStamp13();
				OnBackPressed();
			}
		}
		
		void OnBackPressed() {
			Dismiss();
		}
	}
}
