/*
 * The main scene's view, created by name through UIManager and unregistered when destroyed; its AR
 * button handler stores the camera scene as the target and then loads the Loading scene.
 */
using UnityEngine;
using MELRAZOUnityFoundation;

namespace DorriRo
{
	/// <summary>
	/// UIMainView.
	/// 主界面, AR按钮进入相机场景
	/// </summary>
	public class UIMainView : UIView
	{
		/// <summary>
		/// 唯一创建对象的方法
		/// </summary>
		public static UIMainView Create()
		{
			return (UIMainView)UIManager.Instance.CreateView ("UIMainView");
		}

		/// <summary>
		/// 点击AR按钮, 经由加载场景进入相机场景
		/// </summary>
		public void OnClickARButton()
		{
			PublicCache._CurrentSceneName = SceneConst.CAMERA_SCENE_NAME;
			Application.LoadLevel ("Loading");
		}

		void OnDestroy()
		{
			UIManager.Instance.RemoveView(this);
			LogUtil.Log("OnDestroy : " + this.GetType().Name);
		}
	}
}
