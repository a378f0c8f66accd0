/*
 * The camera scene's view, created by name through UIManager and unregistered from it when
 * destroyed. Releasing Escape while it is the top view and the back-key cooldown has passed
 * returns to the main scene by way of the Loading scene.
 */
using UnityEngine;
using MELRAZOUnityFoundation;

namespace DorriRo
{
	/// <summary>
	/// UICameraView.
	/// 相机界面, 返回键回到主场景
	/// </summary>
	public class UICameraView : UIView
	{
		/// <summary>
		/// 唯一创建对象的方法
		/// </summary>
		public static UICameraView Create()
		{
			return (UICameraView)UIManager.Instance.CreateView ("UICameraView");
		}

		void OnDestroy()
		{
			UIManager.Instance.RemoveView(this);
			LogUtil.Log("OnDestroy : " + this.GetType().Name);
		}

		/// <summary>
		/// 在这里处理Android上的返回键
		/// 有对话框在上面时忽略
		/// </summary>
		void OnGUI()
		{
			// Both timestamps are in milliseconds, so PRESS_BACK_SLEEP_TIME counts milliseconds
			// too.
			if (Input.GetKeyUp (KeyCode.Escape) && UIManager.Instance.IsTopView(this) && DateUtil.TimeStamp13 () - _LastPressBackKeyTime >= PRESS_BACK_SLEEP_TIME) {
				_LastPressBackKeyTime = DateUtil.TimeStamp13 ();
				PublicCache._CurrentSceneName = SceneConst.MAIN_SCENE_NAME;
				Application.LoadLevel ("Loading");
			}
		}
	}
}
