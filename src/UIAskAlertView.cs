/*
 * Runs a question dialog with an info text, an OK button and a Cancel button, configured through
 * chained setters that each return the dialog. Create obtains the view from UIManager and wires
 * the two button labels to click handlers; Show plays the background's scale tween forward. A
 * button click schedules its own callback for 0.5 s later and dismisses at once. Dismissing plays
 * the tween in reverse and destroys the object 0.8 s later, and then OnDestroy runs the dismiss
 * callback and unregisters the view. When the dialog is cancelable, a back-key release on the top
 * view also dismisses it, but without the Cancel callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MELRAZOUnityFoundation;

namespace DorriRo
{
	/// <summary>
	/// UIAskAlertView.
	/// 对话框
	/// </summary>
	public class UIAskAlertView : UIView
	{
		/// <summary>
		/// 回调函数
		/// </summary>
		private Action DismissCallback;
		/// <summary>
		/// Each button callback runs at most once, because the coroutine that invokes it clears the
		/// field afterwards.
		/// </summary>
		private Action OKButtonCallback;
		private Action CancelButtonCallback;

		/// <summary>
		/// 提示信息
		/// </summary>
		private UILabel InfoLabel;

		/// <summary>
		/// 确定按钮
		/// </summary>
		private UILabel OKButtonLabel;

		/// <summary>
		/// 取消按钮
		/// </summary>
		private UILabel CancelButtonLabel;

		/// <summary>
		/// 能否取消
		/// </summary>
		private bool Cancelable;

		/// <summary>
		/// 唯一创建对象的方法
		/// </summary>
		/// <returns>The create.</returns>
		public static UIAskAlertView Create()
		{
			// The setters rely on the label fields that InitView fills, so a dialog must come from
			// this method and not straight from the view manager.
			UIAskAlertView view = (UIAskAlertView)UIManager.Instance.CreateView ("UIAskAlertView");
			view.InitView ();
			return view;
		}

		private void InitView ()
		{
			// The three lookups follow the prefab's hierarchy under UIContainer/BgSprite; a
			// missing child makes FindChild return null and the GetComponent call then throws.
			InfoLabel = gameObject.transform.FindChild ("UIContainer/BgSprite/InfoLabel").GetComponent<UILabel> ();
			OKButtonLabel = gameObject.transform.FindChild ("UIContainer/BgSprite/OKButton").GetComponent<UILabel> ();
			CancelButtonLabel = gameObject.transform.FindChild ("UIContainer/BgSprite/CancelButton").GetComponent<UILabel> ();

			// Assigning onClick replaces any handler already set on these listeners; the click
			// targets are the label objects themselves.
			UIEventListener.Get (OKButtonLabel.gameObject).onClick = OnClickOKButton;
			UIEventListener.Get (CancelButtonLabel.gameObject).onClick = OnClickCancelButton;
		}
	
		private void OnClickOKButton(GameObject go)
		{
			// The callback waits 0.5 s, which is shorter than the 0.8 s removal delay started by
			// Dismiss; a longer wait would let the destroy stop this coroutine before the callback
			// fires.
			StartCoroutine (OnClickOKButtonCallBack ());
			Dismiss();
		}

		private IEnumerator OnClickOKButtonCallBack ()
		{
			// This wait ends before RemoveView destroys the object, so the OK callback runs before
			// the dismiss callback that OnDestroy invokes.
			yield return new WaitForSeconds (0.5f);
			if (null != OKButtonCallback)
			{
				OKButtonCallback ();
				OKButtonCallback = null;
			}
		}
	
		private void OnClickCancelButton(GameObject go)
		{
			// Same timing as the OK path: the Cancel callback runs 0.5 s after the click, before
			// the 0.8 s removal.
			StartCoroutine (OnClickCancelButtonCallBack ());
			Dismiss();
		}

		private IEnumerator OnClickCancelButtonCallBack ()
		{
			yield return new WaitForSeconds (0.5f);
			if (null != CancelButtonCallback)
			{
				CancelButtonCallback ();
				CancelButtonCallback= null;
			}
		}

		public UIAskAlertView SetInfo(string info)
		{
			InfoLabel.text = info;
			return this;
		}

		public UIAskAlertView SetOKButtonText(string text)
		{
			OKButtonLabel.text = text;
			return this;
		}

		public UIAskAlertView SetCancelButtonText(string text)
		{
			CancelButtonLabel.text = text;
			return this;
		}

		public UIAskAlertView Show()
		{
			TweenScale mTweenScale = gameObject.transform.FindChild ("UIContainer/BgSprite").GetComponent<TweenScale> ();
			// Rewinding first makes every Show start from the tween's beginning, whatever state an
			// earlier Show or Dismiss left it in.
			mTweenScale.ResetToBeginning ();
			mTweenScale.enabled = true;
			mTweenScale.PlayForward ();
            mTweenScale = null;
			return this;
		}

		public UIAskAlertView SetOKButtonCallback(Action callback)
		{
			OKButtonCallback = callback;
			return this;
		}

		public UIAskAlertView SetCancelButtonCallback(Action callback)
		{
			CancelButtonCallback = callback;
			return this;
		}

		public UIAskAlertView SetDismissCallback(Action callback)
		{
			DismissCallback = callback;
			return this;
		}

		public UIAskAlertView Dismiss()
		{
			// Passes the stored callback through, so the parameterless form leaves it unchanged.
			return Dismiss (DismissCallback);
		}

		public UIAskAlertView Dismiss(Action callback)
		{
			TweenScale mTweenScale = gameObject.transform.FindChild ("UIContainer/BgSprite").GetComponent<TweenScale> ();
			mTweenScale.PlayReverse ();
            mTweenScale = null;

			// The argument replaces any callback set earlier, so Dismiss(null) means no dismiss
			// callback runs.
			DismissCallback = callback;

			StartCoroutine (RemoveView ());
			return this;
		}

		private IEnumerator RemoveView()
		{
			// The reversed tween keeps playing during this wait, and the object is destroyed only
			// afterwards.
			yield return new WaitForSeconds (0.8f);
			DestroyImmediate (gameObject);
		}

		void OnDestroy()
		{
			// The dismiss callback runs for any destruction of the dialog, not only one started by
			// Dismiss, and before the view is removed from UIManager.
			if (null != DismissCallback) {
				DismissCallback ();
			}
			DismissCallback = null;
			OKButtonCallback = null;
			CancelButtonCallback = null;
			InfoLabel = null;
			OKButtonLabel = null;
			CancelButtonLabel = null;

			UIManager.Instance.RemoveView(this);
			LogUtil.Log("OnDestroy : " + this.GetType().Name);
		}

		/// <summary>
		/// 可否按下返回键取消
		/// </summary>
		/// <returns>The cancelable.</returns>
		/// <param name="cancelable">If set to <c>true</c> cancelable.</param>
		public UIAskAlertView SetCancelable(bool cancelable)
		{
			Cancelable = cancelable;
			return this;
		}

		/// <summary>
		/// 在这里处理Android上的返回键
		/// 在手机上的Escape键对应Android的返回键
		/// 所有非顶部对话框的返回键事件都被忽略
		/// </summary>
		void OnGUI()
		{
			// Cancelling must be enabled, Escape must have been released, this dialog must be
			// UIManager's top view, and the TimeStamp13 difference since the last accepted press
			// must be at least PRESS_BACK_SLEEP_TIME. OnGUI can run several times in one frame
			// while GetKeyUp stays true, so the time gap keeps one release from being handled more
			// than once.
			if (Cancelable && Input.GetKeyUp (KeyCode.Escape) && UIManager.Instance.IsTopView(this) && DateUtil.TimeStamp13 () - _LastPressBackKeyTime >= PRESS_BACK_SLEEP_TIME) {
				// Recording the time before dismissing blocks repeats from the extra OnGUI calls
				// in the same frame.
				_LastPressBackKeyTime = DateUtil.TimeStamp13 ();
				OnBackPressed ();
			}
		}

		/// <summary>
		/// 按下返回键自动取消
		/// </summary>
		private void OnBackPressed()
		{
			Dismiss ();
		}
	}
}
