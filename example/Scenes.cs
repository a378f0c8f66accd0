/*
 * Registers a builder for each of three scenes with EngineHost; each builder creates GameObjects
 * and gives every one a single component, named after that component's type unless a name is
 * passed. "SDKCommand" gets a fixed name because the stub UnityPlayer finds its target by name, so
 * ANDNativeSDK's callbacks reach only an object called "SDKCommand".
 */
using DorriRo;
using UnityEngine;
using Vuforia;

// The scenes Unity would load from the project's scene files: each a set of GameObjects with their scripts.
public static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("Loading", () => Add<LoadingSceneCommand>());
        EngineHost.RegisterScene(SceneConst.MAIN_SCENE_NAME, () =>
        {
            new GameObject("UI Root");
            Add<SDKCommand>("SDKCommand");
            Add<AppLanguageCommand>();
            Add<AppSqliteCommand>();
            Add<UMengGameCommand>();
            Add<MainSceneCommand>();
        });
        EngineHost.RegisterScene(SceneConst.CAMERA_SCENE_NAME, () =>
        {
            new GameObject("UI Root");
            Add<VuforiaBehaviour>("ARCamera");
            Add<SDKCommand>("SDKCommand");
            Add<QCARCommand>();
            Add<CameraSceneCommand>();
            Add<BigMapCommand>();
        });
    }

    static T Add<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }
}
