/*
 * A dialog with a single OK button. Create builds it through UIManager, caches the info and button
 * labels and wires the button's click, so the chained setters work only on a view from Create.
 * Pressing OK starts two timers on this object: the callback after 0.5 s and destruction after 0.8
 * s. When Cancelable, the back key closes the dialog through the same Dismiss without the
 * callback.
 */
using UnityEngine;
using System.Collections;
using System;
using MELRAZOUnityFoundation;

namespace DorriRo
{
	/// <summary>
	/// UIOKAlertView.
	/// 只有确定按钮的对话框
	/// </summary>
	public class UIOKAlertView : UIView
	{
		/// <summary>
		/// 回调函数
		/// </summary>
		private Action OKButtonCallback;

		/// <summary>
		/// 提示信息
		/// </summary>
		private UILabel InfoLabel;

		/// <summary>
		/// 确定按钮
		/// </summary>
		private UILabel OKButtonLabel;

		/// <summary>
		/// 能否取消
		/// </summary>
		private bool Cancelable;

		/// <summary>
		/// 唯一创建对象的方法
		/// </summary>
		public static UIOKAlertView Create()
		{
			UIOKAlertView view = (UIOKAlertView)UIManager.Instance.CreateView ("UIOKAlertView");
			view.InitView ();
			return view;
		}

		private void InitView ()
		{
			InfoLabel = gameObject.transform.FindChild ("UIContainer/BgSprite/InfoLabel").GetComponent<UILabel> ();
			OKButtonLabel = gameObject.transform.FindChild ("UIContainer/BgSprite/OKButton").GetComponent<UILabel> ();

			// Assigning onClick replaces any handler already on that object rather than adding
			// one.
			UIEventListener.Get (OKButtonLabel.gameObject).onClick = OnClickOKButton;
		}

		private void OnClickOKButton(GameObject go)
		{
			// As in UIAskAlertView: the callback fires 0.5 s in, while the close animation runs.
			StartCoroutine (OnClickOKButtonCallBack ());
			Dismiss ();
		}

		private IEnumerator OnClickOKButtonCallBack ()
		{
			yield return new WaitForSeconds (0.5f);
			if (null != OKButtonCallback)
			{
				OKButtonCallback ();
				OKButtonCallback = null;
			}
		}

		public UIOKAlertView SetInfo(string info)
		{
			InfoLabel.text = info;
			return this;
		}

		public UIOKAlertView SetOKButtonText(string text)
		{
			OKButtonLabel.text = text;
			return this;
		}

		public UIOKAlertView SetOKButtonCallback(Action callback)
		{
			OKButtonCallback = callback;
			return this;
		}

		/// <summary>
		/// 可否按下返回键取消
		/// </summary>
		public UIOKAlertView SetCancelable(bool cancelable)
		{
			Cancelable = cancelable;
			return this;
		}

		public UIOKAlertView Show()
		{
			TweenScale mTweenScale = gameObject.transform.FindChild ("UIContainer/BgSprite").GetComponent<TweenScale> ();
			mTweenScale.ResetToBeginning ();
			mTweenScale.enabled = true;
			mTweenScale.PlayForward ();
			mTweenScale = null;
			return this;
		}

		private void Dismiss()
		{
			TweenScale mTweenScale = gameObject.transform.FindChild ("UIContainer/BgSprite").GetComponent<TweenScale> ();
			mTweenScale.PlayReverse ();
			mTweenScale = null;

			StartCoroutine (RemoveView ());
		}

		private IEnumerator RemoveView()
		{
			// Must stay longer than the callback's 0.5 s: coroutines stop when their object is
			// destroyed, so a shorter wait would drop the callback.
			yield return new WaitForSeconds (0.8f);
			DestroyImmediate (gameObject);
		}

		void OnDestroy()
		{
			// A callback still pending when the object goes never runs.
			OKButtonCallback = null;
			InfoLabel = null;
			OKButtonLabel = null;

			UIManager.Instance.RemoveView(this);
			LogUtil.Log("OnDestroy : " + this.GetType().Name);
		}

		/// <summary>
		/// 在这里处理Android上的返回键
		/// 只有可取消的顶部对话框才响应
		/// </summary>
		void OnGUI()
		{
			if (Cancelable && Input.GetKeyUp (KeyCode.Escape) && UIManager.Instance.IsTopView(this) && DateUtil.TimeStamp13 () - _LastPressBackKeyTime >= PRESS_BACK_SLEEP_TIME) {
				_LastPressBackKeyTime = DateUtil.TimeStamp13 ();
				// The back key closes the dialog without running the OK callback.
				Cancelable = false;
				Dismiss ();
			}
		}
	}
}
