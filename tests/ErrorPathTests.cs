/*
 * Drives the app into its failure paths: each test opens the camera scene through StartCamera,
 * changes what the engine sees (VuforiaHost's init result, a moved dataset file, a missing clip, a
 * pause, targets found and lost) and checks the dialogs, scene objects and PublicCache values that
 * follow. State that outlives a test, such as VuforiaHost.InitError or a file in StreamingAssets,
 * is put back in a finally block so later tests start from the defaults. AlertLeadsBackToMain
 * holds the steps a failed start ends with.
 */
using System.IO;
using System.Linq;
using DorriRo;
using UnityEngine;
using Vuforia;
using Xunit;

// The failures the jobs rest on: AR that cannot start, a missing dataset or video, and the app leaving mid-video.
public class ErrorPathTests : Harness
{
    /// <summary>
    /// The OK alert and the toast both keep their message label at this child path, so one reader
    /// serves every dialog check here.
    /// </summary>
    static string Info(string view) { return GameObject.Find(view).transform.FindChild("UIContainer/BgSprite/InfoLabel").GetComponent<UILabel>().text; }

    /// <summary>
    /// Checks the alert's message, that the back key leaves it open, and that its OK button returns
    /// to the main view within one simulated second.
    /// </summary>
    void AlertLeadsBackToMain(string info)
    {
        Assert.Equal(info, Info("UIOKAlertView"));
        Back();  // not cancelable
        Assert.NotNull(Find("UIOKAlertView"));
        Click("OKButton");
        Run(1);
        Assert.NotNull(Find("UIMainView"));
    }

    [Fact]
    public void VuforiaInitErrorAlertsAndLeadsBackToMain()
    {
        // Set before StartCamera because VuforiaAbstractBehaviour.Start reads it: with any code
        // other than INIT_SUCCESS no tracker starts and no targets are made, as the next
        // assertions expect.
        VuforiaHost.InitError = VuforiaUnity.InitError.INIT_LICENSE_ERROR_INVALID_KEY;
        // InitError is a static field, so it is restored in finally even when an assertion fails.
        try
        {
            StartCamera();
            Assert.Empty(TrackerManager.Instance.GetStateManager().GetTrackableBehaviours());
            AlertLeadsBackToMain("AR初始化失败，请重试！");
        }
        finally { VuforiaHost.InitError = VuforiaUnity.InitError.INIT_SUCCESS; }
    }

    [Fact]
    public void MissingDatasetAlertsAndLeadsBackToMain()
    {
        // The dataset lives in the shared StreamingAssets folder; renaming it makes XDocument.Load
        // throw so DataSet.Load returns false, and finally renames it back for the other tests.
        string dataset = Path.Combine(Application.streamingAssetsPath, "Marker/TELRONEX-EyeMiao.xml");
        File.Move(dataset, dataset + ".away");
        try
        {
            StartCamera();
            AlertLeadsBackToMain("缺少Marker数据，请重试！");
        }
        finally { File.Move(dataset + ".away", dataset); }
    }

    [Fact]
    public void MissingVideoToastsAndRemovesTheAction()
    {
        StartCamera();
        TrackableBehaviour target = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours().First(t => t.TrackableName == "ZhengHe");
        // An action whose clip is missing: within three frames it should show the toast, destroy
        // itself and leave _QCARActions empty.
        PublicCache._QCARActions.Add(Video3DAction.Create(target, "MP4/None.mp4", true));
        Frames(3);
        Assert.Equal("点击好快呀，休息一会吧...", Info("UIToastAlertView"));
        Assert.Null(Find("Video3DAction"));
        Assert.Empty(PublicCache._QCARActions);

        // The same missing file straight through a VideoPlayer: VideoPlayerHelper.Load returns
        // false when the file is absent under StreamingAssets, and the state callback is expected
        // to report ERROR.
        VideoPlayer player = new GameObject("Player").AddComponent<VideoPlayer>();
        VideoPlayerHelper.MediaState state = VideoPlayerHelper.MediaState.NOT_READY;
        player.MP4VideoFilePath = "MP4/None.mp4";
        player.mStateDelegate = s => state = s;
        player.InitPlayer();
        Frames(2);
        Assert.Equal(VideoPlayerHelper.MediaState.ERROR, state);
        player.ReInitPlayer("MP4/ZhengHe.mp4", s => state = s);  // a player left in error takes the next file
        Frames(3);
        Assert.Equal(VideoPlayerHelper.MediaState.READY, state);
    }

    [Fact]
    public void PausedVideoResumesWhereItWas()
    {
        StartCamera();
        VuforiaHost.Track("ZhengHe");
        // Two simulated seconds of play add up the frame times in UpdateVideoData, so the position
        // passes one second.
        Run(2);
        VideoPlayer player = Find("Video3DAction").GetComponent<VideoPlayer>();
        float at = player.mVideoPlayer.GetCurrentPosition();
        Assert.True(at > 1);
        // While paused the player is expected to unload, which in VideoPlayerHelper sets NOT_READY
        // and a position of 0, so on resume it must seek back itself.
        EngineHost.Pause(true);
        Run(1);
        Assert.Equal(VideoPlayerHelper.MediaState.NOT_READY, player.mCurrentState);
        EngineHost.Pause(false);
        Run(0.2f);
        Assert.Equal(VideoPlayerHelper.MediaState.PLAYING, player.mCurrentState);
        // Resume starts from at and plays at most 0.2 s: if at were 1.9, the position must lie
        // between 1.9 and 2.1.
        Assert.InRange(player.mVideoPlayer.GetCurrentPosition(), at, at + 0.2f);
    }

    [Fact]
    public void FindingATargetClearsTheOthersAndLosingAnotherLeavesTheCatInPlace()
    {
        StartCamera();
        VuforiaHost.Track("ManHanQuanXi");
        Assert.NotNull(Find("Video3DAction"));
        Frames(1);
        VuforiaHost.Track("BlankCat");
        Assert.Null(Find("Video3DAction"));
        Assert.NotNull(Find("SCatModel"));
        VuforiaHost.Lose("ManHanQuanXi");
        // Losing ManHanQuanXi must not move BlankCat's target; positions are compared as strings,
        // so only to one decimal place.
        Assert.Equal(Vector3.zero.ToString(), Find("DynamicImageTarget\tBlankCat").transform.localPosition.ToString());
        Assert.NotNull(Find("SCatModel"));
        VuforiaHost.Lose("BlankCat");
        Assert.Equal("(-100.0, -400.0, 4000.0)", Find("DynamicImageTarget\tBlankCat").transform.localPosition.ToString());

        // Second half: ZhengHe's lost event arrives after ManHanQuanXi was found, and that late
        // event must not remove the new video or reset _TrackName.
        VuforiaHost.Track("ZhengHe");
        Frames(1);
        VuforiaHost.Track("ManHanQuanXi");
        VuforiaHost.Lose("ZhengHe");  // the old card's lost event comes after the new card was found
        Assert.NotNull(Find("Video3DAction"));
        Assert.Equal("ManHanQuanXi", PublicCache._TrackName);
    }
}
