/*
 * Places an animated model prefab under a scene object found by marker name and plays a named
 * animation clip. After UpdateModel is called, the model enters separate mode. In that mode Update
 * moves the parent between a back pose and a front pose that depend on which camera faces the
 * user. It also turns the model with a one-finger drag and scales it with a two-finger pinch.
 * TrackLost clears separate mode and destroys the object, and OnDestroy then stops the clip.
 */
using UnityEngine;
using MELRAZOUnityFoundation;
using Vuforia;

namespace DorriRo
{
    public class SeparateModelAction : QCARAction
    {
        //-----------------------------------------------------------------------
        //缓存属性
        private string PrefabName;
        private string MarkerName;
        private string AnimClipName;

        private Vector3 Position;
        private Vector3 Rotation;
        private Vector3 Scale;

        //-----------------------------------------------------------------------
        //动画组件
        public Animation Anim;
        //-----------------------------------------------------------------------
        //分离属性
        GameObject parentObj;

        private Vector3 backPosition;
        private Vector3 frontPosition;

        private Vector3 backRotate;
        private Vector3 frontRotate;

        private bool isSeparate;

        private Touch oldTouch1;
        private Touch oldTouch2;

        private bool isInited;
        //-----------------------------------------------------------------------
        public static SeparateModelAction Create(string prefabName, Vuforia.TrackableBehaviour trackable, string animClipName, Vector3 p, Vector3 r, Vector3 s)
        {
            // This overload only reads the marker name from the trackable and forwards to the
            // string version.
            return Create(prefabName, trackable.TrackableName, animClipName, p, r, s);
        }
        //-----------------------------------------------------------------------
        public static SeparateModelAction Create(string prefabName, string markerName, string animClipName, Vector3 p, Vector3 r, Vector3 s)
        {
            //实例化
            GameObject prefab = Resources.Load("Prefab/ModelPrefab/" + prefabName, typeof(GameObject)) as GameObject;
            // The prefab must carry a SeparateModelAction component and an Animation component.
            // Start and OnDestroy use the Animation without a null check.
            GameObject gameObject = Object.Instantiate(prefab);
            gameObject.name = prefabName;

            //获取引用
            SeparateModelAction separateModelAction = gameObject.GetComponent<SeparateModelAction>();

            //检索显示父物体
            separateModelAction.parentObj = GameObject.Find("DynamicImageTarget\t" + markerName);
            //挂在到父物体
            if (null != separateModelAction.parentObj)
            {
                gameObject.transform.SetParent(separateModelAction.parentObj.transform, false);
                //设置坐标位置--比例
                gameObject.transform.localPosition = p;
                gameObject.transform.localEulerAngles = r;
                gameObject.transform.localScale = s;
            }

            //初始化
            separateModelAction.PrefabName = prefabName;
            separateModelAction.MarkerName = markerName;

            separateModelAction.AnimClipName = animClipName;

            separateModelAction.Position = p;
            separateModelAction.Rotation = r;
            separateModelAction.Scale = s;

            separateModelAction.Anim = gameObject.GetComponent<Animation>();

            //引用
            prefab = null;
            gameObject = null;
            //返回处理对象
            return separateModelAction;
        }
        //-----------------------------------------------------------------------
        public string GetMarkerName() {
            return MarkerName;
        }
        //-----------------------------------------------------------------------
        public void UpdateModel(Vector3 position, Vector3 rotate, Vector3 scale) {
            backPosition = position;
            backRotate = rotate;

            frontPosition = new Vector3(backPosition.x, backPosition.y + 500, backPosition.z);
            frontRotate = new Vector3(backRotate.x + 20, backRotate.y, backRotate.z - 180);
            parentObj.transform.localPosition = position;
            parentObj.transform.localScale = scale;
            parentObj.transform.localRotation = Quaternion.Euler(rotate);

            // From this point Update takes over the parent pose every 15 frames and also handles
            // touch input.
            isSeparate = true;

            // The model's own scale resets to 1, so pinching restarts inside the 0.2 to 6 range.
            this.transform.localScale = Vector3.one;

        }
        //-----------------------------------------------------------------------
        void Start()
        {
            // This switches on logging through the shared LogUtil flag, not just for this object.
            LogUtil.LOG_PRINT = true;
            //播放动画
            Anim.Play(AnimClipName);
        }

        //-----------------------------------------------------------------------
        //Marker丢失回调
        public override bool TrackLost(string markerName)
        {
            if (markerName != MarkerName)
            {
                return false;
            }
            TrackLost();
            return true;
        }

        //-----------------------------------------------------------------------
        //丢失
        public override void TrackLost()
        {
            // Clearing the flag makes Update stop using parentObj, which is now null.
            parentObj = null;
            isSeparate = false;
            Object.DestroyImmediate(this.gameObject);
            Object.DestroyImmediate(this);

            LogUtil.Log("ModelAction TrackLost..................................");
        }
        //-----------------------------------------------------------------------
        void OnDestroy()
        {
            // Anim must still be set here, and the clip name must match the one started in Start.
            Anim.Stop(AnimClipName);
            Anim = null;
            LogUtil.Log("OnDestroy : " + this.GetType().Name);
        }
        //-----------------------------------------------------------------------
        int count = 0;
        void Update() {
            if (isSeparate) {
                //每15帧根据摄像头方向调整一次位置
                if (count == 0 || (count % 15) == 0) {
                    if (CameraDevice.Instance.GetCameraDirection() == CameraDevice.CameraDirection.CAMERA_FRONT)
                    {
                        parentObj.transform.localPosition = frontPosition;
                        parentObj.transform.localRotation = Quaternion.Euler(frontRotate);
                    }
                    else
                    {
                        parentObj.transform.localPosition = backPosition;
                        parentObj.transform.localRotation = Quaternion.Euler(backRotate);
                    }
                }
            }
            count++;
            if (count > 15)
            {
                count = 1;
            }

            // Touch input is ignored until UpdateModel has turned on separate mode.
            if (Input.touchCount <= 0 || !isSeparate)
                return;
            //-----------------------------------------------------------------------
            //旋转操作
            if (Input.touchCount == 1)  //判断只有一个触点
            {
                //判断是移动操作
                Touch t = Input.GetTouch(0);  //获取触点
                Vector2 deltaPos = t.deltaPosition;  //移动位置的变化量
                // A horizontal drag rotates the model about the world vertical axis by deltaPos.x
                // degrees, negated. For example, a 10 pixel move gives (0,-10,0).
                this.transform.Rotate(Vector3.down * deltaPos.x, Space.World);
                return;
            }

            Touch newTouch1 = Input.GetTouch(0);
            Touch newTouch2 = Input.GetTouch(1);
            //第二点刚接触屏幕，只记录，不做处理
            if (newTouch2.phase == TouchPhase.Began) {
                oldTouch2 = newTouch2;
                oldTouch1 = newTouch1;
                isInited = true;
                return;
            }
            // This prevents scaling from default touch values if the pinch was already under way
            // before a Began phase was seen.
            if (!isInited) {
                return;
            }
            //计算老的两点距离和新的两点间距离，变大放大 变小缩小
            float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);
            float newDistance = Vector2.Distance(newTouch1.position, newTouch2.position);


            //两个距离之差，为正表示放大手势， 负表示缩小手势
            float offset = newDistance - oldDistance;

            //放大因子一个像素按 0.005倍来算
            float scaleFactor = offset / 200f;
            Vector3 localScale = this.transform.localScale;
            Vector3 scale = new Vector3(localScale.x + scaleFactor,
                                         localScale.y + scaleFactor,
                                         localScale.z + scaleFactor);
            // A step that would take any axis outside 0.2 to 6 is dropped. The baseline is still
            // updated below, so the rejected change does not build up.
            if (scale.x >= 0.2f && scale.y >= 0.2f && scale.z >= 0.2f && scale.x <= 6.0f && scale.y <= 6.0f && scale.z <= 6.0f) {
                this.transform.localScale = scale;
            }
            // Only the change since the last frame is measured, so holding the fingers still
            // leaves the scale unchanged.
            oldTouch1 = newTouch1;
            oldTouch2 = newTouch2;
        }
    }
}
