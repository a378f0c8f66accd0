/*
 * Tests open the main or camera scene, make VuforiaHost find or lose targets, click, tap, touch or
 * press back, advance frames or simulated time, then assert on scene objects, PublicCache, the
 * Vuforia singletons and recorded logs. Network jobs run against the ApiServer process from
 * StartServer, or without it to reach their failure paths, and Until waits in real time for
 * replies from other threads. A Messenger listener and the ANDNativeSDK flags that a test changes
 * are undone in finally.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using DorriRo;
using MELRAZOUnityFoundation;
using UnityEngine;
using Vuforia;
using Xunit;

// One test a job, through the scenes as the example registers them.
public class JobTests : Harness
{
    /// <summary>
    /// First throws InvalidOperationException when no loaded dataset made a target of that name.
    /// </summary>
    static TrackableBehaviour Target(string name)
    {
        return TrackerManager.Instance.GetStateManager().GetTrackableBehaviours().First(t => t.TrackableName == name);
    }

    static string Label(GameObject view, string path) { return view.transform.FindChild(path).GetComponent<UILabel>().text; }

    [Fact]
    public void StartSetsLanguageDatabaseDeviceIdAndShowsTheMainView()
    {
        // Set before the first start, which chooses the language from the UI culture and stores
        // it.
        CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
        StartMain();
        Assert.Equal(AppLanguageType.en_US, Localization.language);
        Assert.True(File.Exists(Path.Combine(DataPath, "Database/LKKDorriRo.db")));
        // Convert.ToHexString gives uppercase hex, so the device id is expected as the uppercase
        // MD5 of the UTF-8 identifier.
        string md5 = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier)));
        Assert.Equal(md5, PublicCache._DeviceUUID);
        Assert.NotNull(Find("UIMainView"));
        EngineHost.Reset(DataPath);  // a new run reads the flag and the chosen language back
        Assert.True(EXPlayerPrefs.GetBool(AppLanguageCommand.SET_LANGUAGE_KEY));
        StartMain();
        Assert.Equal(AppLanguageType.en_US, Localization.language);
    }

    [Fact]
    public void ARButtonEntersTheCameraSceneAndPublishesInitFinished()
    {
        int published = 0;
        Action listener = () => published++;
        // Subscribed before the scene loads so the count includes any publish while loading;
        // finally unsubscribes so the listener does not outlive the test.
        Messenger.Subscribe(QCARCommand.QCAR_INIT_FINISHED, listener);
        try
        {
            StartMain();
            Click("ARButton");
            Run(0.5f);
            Assert.Equal(SceneConst.CAMERA_SCENE_NAME, PublicCache._CurrentSceneName);
            var targets = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours().ToList();
            // Each target the datasets made must be renamed with a tab between DynamicImageTarget
            // and its name and carry an ImageTrackerCommand; 16 is the count expected from the
            // app's datasets.
            Assert.Equal(16, targets.Count);
            Assert.All(targets, t => Assert.Equal("DynamicImageTarget\t" + t.TrackableName, t.gameObject.name));
            Assert.All(targets, t => Assert.NotNull(t.GetComponent<ImageTrackerCommand>()));
            // Init finished comes after the scene switch: none at 0.5 s, exactly one by 1 s.
            Assert.Equal(0, published);
            Run(0.5f);
            Assert.Equal(1, published);
        }
        finally { Messenger.Unsubscribe(QCARCommand.QCAR_INIT_FINISHED, listener); }
    }

    [Fact]
    public void VideoTargetPlaysOnTheTargetUntilLost()
    {
        StartCamera();
        VuforiaHost.Track("ManHanQuanXi");
        GameObject action = Find("Video3DAction");
        // The action hangs under its target object, whose name joins DynamicImageTarget and the
        // target name with a tab.
        Assert.Equal("DynamicImageTarget\tManHanQuanXi", action.transform.parent.name);
        // Compared as strings, so each axis is only checked to one decimal place.
        Assert.Equal(new Vector3(-0.1f, 0.1f, 0.05f).ToString(), action.transform.localScale.ToString());
        GameObject panel = action.GetComponent<Video3DAction>().VideoPanel;
        // The panel stays hidden until the video plays, which half a second of simulated time
        // reaches.
        Assert.False(panel.activeSelf);
        Run(0.5f);
        Assert.Equal(VideoPlayerHelper.MediaState.PLAYING, action.GetComponent<VideoPlayer>().mCurrentState);
        Assert.True(panel.activeSelf);
        VuforiaHost.Lose("ManHanQuanXi");
        // Losing the target destroys the action at once and removes it from _QCARActions.
        Assert.Null(Find("Video3DAction"));
        Assert.Empty(PublicCache._QCARActions);
    }

    [Fact]
    public void HandButtonStepsThroughTheVideosAndIgnoresAQuickSecondClick()
    {
        StartCamera();
        VuforiaHost.Track("ZuiMengDiHuang");
        Run(0.5f);
        VideoPlayer player = Find("MuchVideo3DAction").GetComponent<VideoPlayer>();
        // The first clip is the last in the click order: the four accepted clicks go HongZhi,
        // YongZheng, GuangXu and back round to ZhuDi.
        Assert.Equal("MP4/ZuiMengDiHuang_ZhuDi.mp4", player.MP4VideoFilePath);
        string[] next = { "HongZhi", "YongZheng", "GuangXu", "ZhuDi" };
        foreach (string name in next)
        {
            Click("HandButton(Clone)");
            Assert.Equal("MP4/ZuiMengDiHuang_" + name + ".mp4", player.MP4VideoFilePath);
            if (name == "HongZhi")
            {
                // A second click with no wait in between must leave the clip unchanged.
                Click("HandButton(Clone)");
                Assert.Equal("MP4/ZuiMengDiHuang_HongZhi.mp4", player.MP4VideoFilePath);
            }
            // The wait is wall-clock time, not Run, so the click guard is expected to measure real
            // time and accept clicks just over a second apart.
            Thread.Sleep(1001);
        }
        Run(0.5f);
        Assert.Equal(VideoPlayerHelper.MediaState.PLAYING, player.mCurrentState);
        VuforiaHost.Lose("ZuiMengDiHuang");
        // Losing the target removes the hand button too.
        Assert.Null(Find("HandButton(Clone)"));
    }

    [Fact]
    public void CatModelStaysAtItsPoseWhenLostAndTurnsAndScalesByTouch()
    {
        StartCamera();
        VuforiaHost.Track("Cat");
        Frames(1);
        Transform model = Find("SCatModel").transform;
        Assert.Equal("DynamicImageTarget\tCat", model.parent.name);
        VuforiaHost.Lose("Cat");
        Frames(1);
        Assert.NotNull(Find("SCatModel"));
        // Losing Cat keeps the model; its target object moves to this fixed position instead.
        Assert.Equal("(-100.0, -400.0, 4000.0)", model.parent.localPosition.ToString());

        // localEulerAngles comes back unwrapped, so a 30 drag to the right is expected to turn y
        // by exactly -30 with no wrap to 330.
        float y = model.localEulerAngles.y;
        EngineHost.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(30, 0) });
        Frames(1);
        Assert.Equal(y - 30, model.localEulerAngles.y, 3);

        // The finger spacing goes from 100 to 200 and the scale is expected to reach 1.5.
        Pinch(100, 200);
        Assert.Equal("(1.5, 1.5, 1.5)", model.localScale.ToString());
        Pinch(200, 1500);  // to 8: past 6, dropped whole
        Assert.Equal("(1.5, 1.5, 1.5)", model.localScale.ToString());
    }

    static void Pinch(float from, float to)
    {
        // Finger 0 rests at the default position (0, 0) while finger 1 begins at x = from and
        // moves to x = to, so Pinch(100, 200) takes the spacing from 100 to 200 over two frames.
        EngineHost.SetTouches(new Touch { phase = TouchPhase.Stationary }, new Touch { fingerId = 1, position = new Vector2(from, 0), phase = TouchPhase.Began });
        Frames(1);
        EngineHost.SetTouches(new Touch { phase = TouchPhase.Stationary }, new Touch { fingerId = 1, position = new Vector2(to, 0), phase = TouchPhase.Moved });
        Frames(1);
    }

    [Fact]
    public void BigMapShowsFootprintsWhoseTapPlaysOneVideoUntilClosed()
    {
        StartCamera();
        VuforiaHost.Track("BigMap_TaiHeMen");
        Frames(1);
        // The hint toast shows within one frame of finding the big map.
        Assert.Equal("找找地图上的猫爪，点击试试吧", Label(Find("UIToastAlertView"), "UIContainer/BgSprite/InfoLabel"));
        Transform footprints = Find("CatFootprintsModel").transform;
        // Footprint scale follows the target's height: a target 488.8 tall gives 1, one twice as
        // tall 0.5; y stays 0.1.
        float scale = 488.8f / ((ImageTarget)Target("BigMap_TaiHeMen").Trackable).GetSize().y;
        Assert.Equal(new Vector3(0, 0, 1.36f).ToString(), footprints.localPosition.ToString());
        Assert.Equal(new Vector3(scale, 0.1f, scale).ToString(), footprints.localScale.ToString());

        EasyTouch.Tap(Find("TaiHeMenButton"));
        EasyTouch.Tap(Find("TaiHeDianButton"));  // ignored while the video shows
        Assert.Equal(2, PublicCache._QCARActions.Count);
        Frames(1);
        Assert.Equal("MP4/BigMap_TaiHeMen.mp4", Find("Video2DAction").GetComponent<VideoPlayer>().MP4VideoFilePath);
        Click("CloseButton");
        Assert.Null(Find("Video2DAction"));
        Assert.Single(PublicCache._QCARActions);
    }

    [Fact]
    public void ConfigComesFromTheServerAndFailsWithoutIt()
    {
        HTTPResponseBean bean = null;
        // No server listens on the proxy port yet, so the request fails and the bean is expected
        // to carry -9999 and isSuccess false.
        HTTPAPI.GetAppData(b => bean = b);
        Until(() => bean != null);
        Assert.Equal(-9999, bean.result);
        Assert.False(bean.isSuccess);

        using (StartServer())
        {
            bean = null;
            HTTPAPI.GetAppData(b => bean = b);
            // Until stays inside the using block so the server lives until the reply arrives; the
            // bean is checked after the server is gone.
            Until(() => bean != null);
        }
        Assert.True(bean.isSuccess, bean.desc);
        AppData data = Assert.IsType<AppData>(bean.data);
        Assert.NotNull(data.shareURL);
        // The config from the ApiServer process is expected to name a share URL and two products.
        Assert.Equal(2, data.products.Length);
    }

    UIShareAlertView Share(string image)
    {
        // Builds and shows a share dialog, waits one frame for it, then picks the WXPYQButton
        // target.
        UIShareAlertView view = UIShareAlertView.Create().SetShareImage(image).SetShareTargetURL("http://share.example/s?app=1")
            .SetShareTitle("title").SetShareContent("content").Show();
        Frames(1);
        Click("WXPYQButton");
        return view;
    }

    [Fact]
    public void ShareUploadsThePhotoAndSharesTheLinkWithItsId()
    {
        string image = Path.Combine(DataPath, "shot.jpg");
        File.WriteAllBytes(image, new byte[] { 1, 2, 3 });
        // The file id is the lowercase hex MD5 of the uploaded bytes, which the shared link
        // carries as fid.
        string fid = Convert.ToHexString(MD5.HashData(new byte[] { 1, 2, 3 })).ToLower();
        using (StartServer())
        {
            Share(image);
            // The share result arrives on another thread, so the test waits in real time for the
            // success log line.
            Until(() => EngineHost.Logs.Contains("分享成功"));
        }
        // Entry 3 of the WEIXIN_CIRCLE settings holds the shared link: the target URL with &fid
        // appended.
        Assert.Equal("http://share.example/s?app=1&fid=" + fid, Umeng.Social.Settings["WEIXIN_CIRCLE"][3]);
        Run(1);
        Assert.Null(Find("UIShareAlertView"));
    }

    [Fact]
    public void ShareAsksToRetryWhenTheUploadFails()
    {
        string image = Path.Combine(DataPath, "shot.jpg");
        File.WriteAllBytes(image, new byte[] { 1 });
        // No server runs here, so the upload fails and the dialog offers a retry.
        Share(image);
        Until(() => Find("UIAskAlertView") != null);
        Assert.Equal("分享失败，是否重新分享一次？", Label(Find("UIAskAlertView"), "UIContainer/BgSprite/InfoLabel"));
        // Declining the retry closes the share dialog within two seconds.
        Click("CancelButton");
        Run(2);
        Assert.Null(Find("UIShareAlertView"));
    }

    [Fact]
    public void UploadTestToastsTheUploadResult()
    {
        // With no server the upload fails: a load dialog shows in the next frame, then a failure
        // toast appears and the load dialog is gone.
        UploadTest test = new GameObject("UploadTest").AddComponent<UploadTest>();
        test.OnClickUploadBtn();
        Frames(1);
        Assert.NotNull(Find("UILoadAlertView"));
        Until(() => Find("UIToastAlertView") != null);
        Assert.StartsWith("上传失败：", Label(Find("UIToastAlertView"), "UIContainer/BgSprite/InfoLabel"));
        Assert.Null(Find("UILoadAlertView"));
    }

    [Fact]
    public void DialogsRunTheirCallbacksAndTheBackKeyClosesOnlyTheTopCancelableOne()
    {
        string called = "";
        UIAskAlertView.Create().SetInfo("ask").SetOKButtonCallback(() => called += "ok").SetCancelButtonCallback(() => called += "cancel")
            .SetDismissCallback(() => called += "+gone").Show();
        Click("OKButton");
        // OK runs its callback within 0.6 s, and the dismiss callback only after another 0.3 s.
        Run(0.6f);
        Assert.Equal("ok", called);
        Run(0.3f);
        Assert.Equal("ok+gone", called);
        Assert.Null(Find("UIAskAlertView"));

        // From here on called is overwritten, not appended.
        UIAskAlertView.Create().SetCancelButtonCallback(() => called = "cancel").Show();
        Click("CancelButton");
        Run(1);
        Assert.Equal("cancel", called);

        // SetCancelable(false) keeps the alert open through the back key; only OK closes it.
        UIOKAlertView.Create().SetInfo("ok?").SetOKButtonText("yes").SetOKButtonCallback(() => called = "ok alert").SetCancelable(false).Show();
        Back();
        Run(1);
        Assert.NotNull(Find("UIOKAlertView"));
        Click("OKButton");
        Run(1);
        Assert.Equal("ok alert", called);
        Assert.Null(Find("UIOKAlertView"));

        // Two cancelable dialogs: the back key closes only the one shown last.
        UIOKAlertView.Create().SetCancelable(true).Show();
        UIAskAlertView.Create().SetCancelable(true).Show();
        Back();
        Run(1);
        Assert.Null(Find("UIAskAlertView"));
        Assert.NotNull(Find("UIOKAlertView"));
    }

    [Fact]
    public void CameraControlsSwitchTheCameraAndRestartOnlyARunningTracker()
    {
        StartCamera();
        QCARCommand qcar = Find("QCARCommand").GetComponent<QCARCommand>();
        // Fetched once; the same tracker object must report each stop and restart.
        ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        // Torch and camera switch succeed because the camera is running after StartCamera.
        Assert.True(qcar.SetFlashLight(true));
        Assert.True(qcar.ChangeCameraDirection(CameraDevice.CameraDirection.CAMERA_FRONT));
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_FRONT, CameraDevice.Instance.GetCameraDirection());
        Assert.True(tracker.IsActive);
        Assert.True(qcar.StopRunningObjectTracker());
        // Stopping a tracker that is already stopped returns false.
        Assert.False(qcar.StopRunningObjectTracker());
        // Turning the camera back leaves the tracker stopped, as the next asserts show.
        qcar.ResetCameraFacingToBack();
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, CameraDevice.Instance.GetCameraDirection());
        Assert.False(tracker.IsActive);
        Assert.True(qcar.RestartRunningObjectTracker());
        Assert.True(tracker.IsActive);
    }

    [Fact]
    public void SdkCallsAnswerThroughTheirCallbacks()
    {
        StartMain();
        SDKCommand sdk = Find("SDKCommand").GetComponent<SDKCommand>();
        string shot = Path.Combine(DataPath, "shot.png");
        File.WriteAllBytes(shot, new byte[] { 7 });
        string saved = "";
        // Each save answers through its callback within two frames: an existing file gives True, a
        // missing one False, so the order builds TrueFalse.
        sdk.SaveCaptureToPhoto(ok => saved += ok, shot);
        Frames(2);
        sdk.SaveCaptureToPhoto(ok => saved += ok, Path.Combine(DataPath, "none.png"));
        Frames(2);
        Assert.Equal("TrueFalse", saved);

        // Static ANDNativeSDK flags shape the native answers; finally sets them back to
        // CameraAllowed true and IsMIUI false.
        cn.melrazo.unity.plugin.ANDNativeSDK.CameraAllowed = false;
        cn.melrazo.unity.plugin.ANDNativeSDK.IsMIUI = true;
        try
        {
            bool? allowed = null;
            sdk.IsAllowCamera(ok => allowed = ok);
            Frames(2);
            Assert.False(allowed);
            Assert.True(sdk.CheckIsMIUIDevice());
        }
        finally
        {
            cn.melrazo.unity.plugin.ANDNativeSDK.CameraAllowed = true;
            cn.melrazo.unity.plugin.ANDNativeSDK.IsMIUI = false;
        }
        // The dataset file exists in StreamingAssets and none.xml does not.
        Assert.True(sdk.IsAndroidHasAssetsFile("Marker/TELRONEX-EyeMiao.xml"));
        Assert.False(sdk.IsAndroidHasAssetsFile("Marker/none.xml"));
    }

    [Theory]
    [InlineData(true, "f0 f1 f2 f1 f0 f1")]
    [InlineData(false, "f0 f1 f2 f0 f1 f2")]
    public void KeyFrameAnimationPlaysForwardThenBackWhenAllowed(bool canBackPlay, string frames)
    {
        // Three empty frame images f0 to f2 under Resources, which FrameNamePrex points at.
        string dir = Path.Combine(Application.dataPath, "Resources/KeyFrameTest");
        Directory.CreateDirectory(dir);
        for (int i = 0; i < 3; i++) File.WriteAllBytes(Path.Combine(dir, "f" + i + ".png"), new byte[0]);
        GameObject go = new GameObject("Frames");
        UITexture texture = go.AddComponent<UITexture>();
        KeyFrameAnimation anim = go.AddComponent<KeyFrameAnimation>();
        anim.FrameNamePrex = "KeyFrameTest/f";
        anim.FrameCount = 3;
        anim.CanBackPlay = canBackPlay;
        anim.FPS = 10;
        string seen = "", last = null;
        // Only changes of texture name are recorded, so a frame held over many engine frames
        // appears once: with back play the order runs f0 f1 f2 f1 f0 f1, without it wraps to f0 f1
        // f2 f0 f1 f2, and StartsWith checks just those first six.
        for (int i = 0; i < 60; i++)
        {
            Frames(1);
            if (texture.mainTexture != null && texture.mainTexture.name != last) seen += (last = texture.mainTexture.name) + " ";
        }
        Assert.StartsWith(frames, seen);
    }

    [Fact]
    public void ModelActionSitsOnItsMarkerAndLeavesOnlyForIt()
    {
        StartCamera();
        // A model action with a rotation of (-10, 180, 0), placed on the Cat marker by name.
        ModelAction action = ModelAction.Create("CatModel", "Cat", "Action001", Vector3.zero, new Vector3(-10, 180, 0), Vector3.one);
        Frames(1);
        Assert.Equal("DynamicImageTarget\tCat", action.transform.parent.name);
        Assert.True(action.Anim.isPlaying);
        // TrackLost returns false and keeps the model for another marker, and true, destroying it,
        // for its own.
        Assert.False(action.TrackLost("BlankCat"));
        Assert.NotNull(Find("CatModel"));
        Assert.True(action.TrackLost("Cat"));
        Assert.Null(Find("CatModel"));
    }

    [Fact]
    public void BackKeyLeadsFromTheCameraSceneToMain()
    {
        StartCamera();
        Back();
        Run(0.5f);
        Assert.Equal(SceneConst.MAIN_SCENE_NAME, PublicCache._CurrentSceneName);
        Assert.NotNull(Find("UIMainView"));
        Assert.Null(Find("ARCamera"));
    }
}
