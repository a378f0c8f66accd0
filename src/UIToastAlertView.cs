using UnityEngine;
using System.Collections;
using MELRAZOUnityFoundation;

namespace DorriRo
{
	/// <summary>
	/// UIToastAlertView.
	/// 提示框, 显示两秒后自动消失
	/// </summary>
	public class UIToastAlertView : UIView
	{
		/// <summary>
		/// 提示信息
		/// </summary>
		private UILabel InfoLabel;

		/// <summary>
		/// 唯一创建对象的方法
		/// </summary>
		public static UIToastAlertView Create()
		{
			UIToastAlertView view = (UIToastAlertView)UIManager.Instance.CreateView ("UIToastAlertView");
			view.InitView ();
			return view;
		}

		private void InitView ()
		{
			InfoLabel = gameObject.transform.FindChild ("UIContainer/BgSprite/InfoLabel").GetComponent<UILabel> ();
		}

		public UIToastAlertView SetInfo(string info)
		{
			InfoLabel.text = info;
			return this;
		}

		public UIToastAlertView Show()
		{
			TweenScale mTweenScale = gameObject.transform.FindChild ("UIContainer/BgSprite").GetComponent<TweenScale> ();
			mTweenScale.ResetToBeginning ();
			mTweenScale.enabled = true;
			mTweenScale.PlayForward ();
			mTweenScale = null;

			// The toast closes by itself; it has no button and ignores the back key.
			StartCoroutine (AutoDismiss ());
			return this;
		}

		private IEnumerator AutoDismiss()
		{
			yield return new WaitForSeconds (2.0f);
			TweenScale mTweenScale = gameObject.transform.FindChild ("UIContainer/BgSprite").GetComponent<TweenScale> ();
			mTweenScale.PlayReverse ();
			mTweenScale = null;

			// Waits for the reverse scale animation before the view is destroyed.
			yield return new WaitForSeconds (0.5f);
			DestroyImmediate (gameObject);
		}

		void OnDestroy()
		{
			InfoLabel = null;
			UIManager.Instance.RemoveView(this);
			LogUtil.Log("OnDestroy : " + this.GetType().Name);
		}
	}
}
