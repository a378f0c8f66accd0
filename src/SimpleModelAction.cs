/*
 * Places a model prefab onto a tracked marker and removes it again when that marker's tracking
 * ends. A factory loads and instantiates the prefab and takes the SimpleModelAction component the
 * instance carries. It parents the instance under the marker's dynamic target object and records
 * the marker name with the transform it was given. Later, TrackLost with a marker name destroys
 * the instance only when that name matches the recorded one, and reports the match through its
 * return value.
 */
using UnityEngine;
using System.Runtime;
using MELRAZOUnityFoundation;

namespace DorriRo
{
	/// <summary>
	/// Simple model action.
	/// 简单模型动作
	/// </summary>
    public class SimpleModelAction : QCARAction
    {
		/// <summary>
		/// Prefab的名称
		/// </summary>
		private string PrefabName;

		/// <summary>
		/// Marker的名称
		/// </summary>
		private string MarkerName;

		/// <summary>
		/// 坐标位置
		/// </summary>
		private Vector3 Position;

		/// <summary>
		/// 旋转角度
		/// </summary>
		private Vector3 Rotation;

		/// <summary>
		/// 缩放比例
		/// </summary>
		private Vector3 Scale;

		/// <param name="prefabName">Prefab的名称.</param>
		/// <param name="trackable">Trackable.</param>
		/// <param name="p">坐标位置.</param>
		/// <param name="r">旋转角度.</param>
		/// <param name="s">缩放比例.</param>
		public static SimpleModelAction Create(string prefabName, Vuforia.TrackableBehaviour trackable, Vector3 p, Vector3 r, Vector3 s)
		{
			return Create(prefabName, trackable.TrackableName, p, r, s);
		}

		public static SimpleModelAction Create(string prefabName, string markerName, Vector3 p, Vector3 r, Vector3 s)
		{
			// The prefab loaded from Prefab/ModelPrefab/ plus prefabName must carry a
			// SimpleModelAction component, because the component read from the new instance is the
			// one that is configured and returned.
			GameObject prefab = Resources.Load ("Prefab/ModelPrefab/" + prefabName, typeof(GameObject)) as GameObject;
			GameObject gameObject = Instantiate (prefab);
			gameObject.name = prefabName;

			SimpleModelAction simpleModelAction = gameObject.GetComponent<SimpleModelAction> ();

			// The target is found by its name: "DynamicImageTarget", a tab, then the marker name.
			// When no such object exists, the model stays unparented at the scene root with the
			// prefab's own transform, and p, r and s are only stored.
			GameObject imageTarget = GameObject.Find ("DynamicImageTarget\t" + markerName);
			if (null != imageTarget) {
				// Passing false keeps the prefab's local transform instead of its world placement,
				// so the three assignments below make p, r and s relative to the marker, with r as
				// Euler angles in degrees.
				gameObject.transform.SetParent (imageTarget.transform, false);
				gameObject.transform.localPosition = p;
				gameObject.transform.localEulerAngles = r;
				gameObject.transform.localScale = s;
			}

			simpleModelAction.PrefabName = prefabName;
			simpleModelAction.MarkerName = markerName;
			simpleModelAction.Position = p;
			simpleModelAction.Rotation = r;
			simpleModelAction.Scale = s;

			prefab = null;
			gameObject = null;
			imageTarget = null;

			return simpleModelAction;
		}

        // Use this for initialization
        void Start()
        {

        }


        /// <summary>
        /// Returns false without destroying anything when the name differs from the recorded one; a
        /// match destroys the model and returns true.
        /// </summary>
        public override bool TrackLost(string markerName)
        {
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
			LogUtil.Log ("SimpleModelAction TrackLost..................................");
		}

		void OnDestroy()
		{
			LogUtil.Log ("OnDestroy : " + this.GetType().Name);
		}
	}
}
