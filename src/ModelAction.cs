/*
 * Spawns a 3D model prefab under a recognized image target and plays one animation clip on it
 * until tracking of that marker is lost. Create loads and instantiates the prefab, parents it to
 * the target object named with the same prefix and tab that QCARCommand gives loaded targets, and
 * copies the placement values into the spawned ModelAction component. Start then plays the stored
 * clip. TrackLost destroys the model object, and OnDestroy stops the clip.
 */
using UnityEngine;
using MELRAZOUnityFoundation;
using Vuforia;

namespace DorriRo
{
    /**
     * 3D模型播放器
     * @time 2017年5月9日11:40:03
     */
    public class ModelAction : QCARAction
    {
        #region 控制实例特征

        //预制体名字
        private string PrefabName;
        //识别序列名
        private string MarkerName;
        //动画名称
        private string AnimClipName;
        //位移
        private Vector3 Position;
        //旋转
        private Vector3 Rotation;
        //缩放
        private Vector3 Scale;

        #endregion

        #region 动画模块

        public Animation Anim;

        #endregion

        /**
         * 构造当前模块实例
         **/
        public static ModelAction Create(string prefabName, TrackableBehaviour trackable, string animClipName, Vector3 p, Vector3 r, Vector3 s)
        {

            // Uses the trackable's TrackableName as the marker name, so the parent lookup matches
            // the object names given to dynamically loaded targets.
            return Create(prefabName, trackable.TrackableName, animClipName, p, r, s);
        }

        /// <summary>
        /// 构造当前模块实例
        /// </summary>
        /// <returns>The create.</returns>
        /// <param name="prefabName">Prefab name.</param>
        /// <param name="markerName">动态 Marker 名字</param>
        /// <param name="animClipName">动画剪辑组名称（只有在静态Marker有效），否则为空</param>
        public static ModelAction Create(string prefabName, string markerName, string animClipName, Vector3 p, Vector3 r, Vector3 s)
        {
            // The prefab must sit under Resources/Prefab/ModelPrefab and carry both a ModelAction
            // and an Animation component, because the lines below read both and Start and
            // OnDestroy use Anim.
            GameObject prefab = Resources.Load("Prefab/ModelPrefab/" + prefabName, typeof(GameObject)) as GameObject;
            GameObject gameObject = Instantiate(prefab);
            gameObject.name = prefabName;
            ModelAction action = gameObject.GetComponent<ModelAction>();

            // Target objects are named with a tab between the prefix and the trackable name, so
            // marker cup is looked up as DynamicImageTarget, a tab, then cup.
            GameObject parent = GameObject.Find("DynamicImageTarget\t" + markerName);

            // When no such target exists, the model stays at the scene root with the prefab's own
            // transform, but p, r and s are still stored on the component.
            if (null != parent)
            {
                //设置父级节点
                gameObject.transform.SetParent(parent.transform, false);
                gameObject.transform.localPosition = p;
                gameObject.transform.localEulerAngles = r;
                gameObject.transform.localScale = s;
            }

            action.PrefabName = prefabName;
            action.MarkerName = markerName;
            action.AnimClipName = animClipName;
            action.Position = p;
            action.Rotation = r;
            action.Scale = s;
            action.Anim = gameObject.GetComponent<Animation>();
            prefab = null;
            gameObject = null;
            parent = null;
            return action;
        }

        /**
         * 开始播放动画
         **/
        void Start()
        {
            // Start runs after Create has returned, so AnimClipName is already set when the clip
            // is played.
            Anim.Play(AnimClipName);
        }

        /**
         * 丢失追踪序列指令
         **/
        public override bool TrackLost(string markerName)
        {
            // Returns false without acting for any other marker, and true once this model has
            // destroyed itself.
            if (markerName != MarkerName) { return false; }
            TrackLost();
            return true;
        }

        /**
     * 丢失追踪序列指令
     **/
        public override void TrackLost()
        {
            // Destroys the whole model object and then the component; destroying them triggers
            // OnDestroy, which stops the clip.
            DestroyImmediate(gameObject);
            DestroyImmediate(this);
            LogUtil.Log("ModelAction TrackLost..................................");
        }

        void OnDestroy()
        {
            Anim.Stop(AnimClipName);
            Anim = null;
            LogUtil.Log("OnDestroy : " + this.GetType().Name);
        }
    }
}
