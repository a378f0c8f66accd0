/*
 * A waiting dialog that only code closes. Create builds it through UIManager and caches the label,
 * so SetInfo works only on a view from Create. Show replays the scale tween from its start;
 * Dismiss plays it backward, keeps the callback and destroys the object 0.5 s later, and OnDestroy
 * runs that callback before unregistering the view.
 */
using UnityEngine;
using System.Collections;
using System;
using MELRAZOUnityFoundation;

namespace DorriRo
{
	/// <summary>
	/// UILoadAlertView.
	/// 加载等待框, 只能由代码关闭
	/// </summary>
	public class UILoadAlertView : UIView
	{
		/// <summary>
		/// 回调函数
		/// </summary>
		private Action DismissCallback;

		/// <summary>
		/// 提示信息
		/// </summary>
		private UILabel InfoLabel;

		/// <summary>
		/// 唯一创建对象的方法
		/// </summary>
		public static UILoadAlertView Create()
		{
			UILoadAlertView view = (UILoadAlertView)UIManager.Instance.CreateView ("UILoadAlertView");
			view.InitView ();
			return view;
		}

		private void InitView ()
		{
			// The path must match the view's hierarchy; if any part is missing, GetComponent is
			// called on null and this throws.
			InfoLabel = gameObject.transform.FindChild ("UIContainer/BgSprite/InfoLabel").GetComponent<UILabel> ();
		}

		public UILoadAlertView SetInfo(string info)
		{
			InfoLabel.text = info;
			return this;
		}

		public UILoadAlertView Show()
		{
			TweenScale mTweenScale = gameObject.transform.FindChild ("UIContainer/BgSprite").GetComponent<TweenScale> ();
			mTweenScale.ResetToBeginning ();
			mTweenScale.enabled = true;
			mTweenScale.PlayForward ();
			mTweenScale = null;
			return this;
		}

		public UILoadAlertView Dismiss(Action callback)
		{
			TweenScale mTweenScale = gameObject.transform.FindChild ("UIContainer/BgSprite").GetComponent<TweenScale> ();
			mTweenScale.PlayReverse ();
			mTweenScale = null;

			// The callback runs in OnDestroy, once the view is gone.
			DismissCallback = callback;

			StartCoroutine (RemoveView ());
			return this;
		}

		private IEnumerator RemoveView()
		{
			yield return new WaitForSeconds (0.5f);
			DestroyImmediate (gameObject);
		}

		void OnDestroy()
		{
			// OnDestroy runs for any destruction, so a stored callback also fires if a scene
			// change removes the view during the 0.5 s wait.
			if (null != DismissCallback) {
				DismissCallback ();
			}
			DismissCallback = null;
			InfoLabel = null;

			UIManager.Instance.RemoveView(this);
			LogUtil.Log("OnDestroy : " + this.GetType().Name);
		}
	}
}
