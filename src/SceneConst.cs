namespace DorriRo
{
    /// <summary>
    /// 游戏场景名称常量
    /// 使用方法: SceneConst.MAIN_SCENE_NAME
    /// </summary>
    public class SceneConst
    {
        //游戏主界面的场景名称
        public const string MAIN_SCENE_NAME = "Main";
        //游戏相机界面的场景名称
        public const string CAMERA_SCENE_NAME = "Camera";
    }
}
