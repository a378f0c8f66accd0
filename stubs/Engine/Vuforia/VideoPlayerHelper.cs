// Stand-in for Vuforia's sample VideoPlayerHelper, the phone's media player: every clip lasts ClipLength seconds.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Decodes nothing: Load only checks that the file exists under StreamingAssets, Play needs a state
/// below NOT_READY, and each UpdateVideoData while playing adds the frame time, stopping at
/// ClipLength with REACHED_END.
/// </summary>
public class VideoPlayerHelper
{
    // Every loaded state comes before NOT_READY.
    public enum MediaState { REACHED_END, PAUSED, STOPPED, PLAYING, READY, NOT_READY, ERROR, PLAYING_FULLSCREEN }
    public enum MediaType { ON_TEXTURE, FULLSCREEN, ON_TEXTURE_FULLSCREEN }

    public const float ClipLength = 10f;
    MediaState state = MediaState.NOT_READY;
    float position;

    public bool SetFilename(string filename) { return true; }
    public bool Init(bool isMetalRendering) { return true; }
    public bool Deinit() { return true; }

    public bool Load(string filename, MediaType requestedType, bool playOnTextureImmediately, float seekPosition)
    {
        if (!File.Exists(Application.streamingAssetsPath + "/" + filename)) return false;
        position = seekPosition;
        state = playOnTextureImmediately ? MediaState.PLAYING : MediaState.READY;
        return true;
    }
    public bool Unload() { state = MediaState.NOT_READY; position = 0; return true; }

    public MediaState GetStatus() { return state; }
    public bool IsPlayableOnTexture() { return true; }
    public void SetVideoTexturePtr(IntPtr texturePtr) { }
    public int GetVideoWidth() { return 640; }
    public int GetVideoHeight() { return 360; }
    public float GetCurrentPosition() { return position; }
    public bool SeekTo(float seekPosition) { position = seekPosition; return true; }

    public bool Play(bool fullScreen, float seekPosition)
    {
        if (state >= MediaState.NOT_READY) return false;
        position = seekPosition;
        state = MediaState.PLAYING;
        return true;
    }
    public void OnPause() { if (state == MediaState.PLAYING) state = MediaState.PAUSED; }

    public MediaState UpdateVideoData()
    {
        if (state == MediaState.PLAYING)
        {
            position += Time.deltaTime;
            if (position >= ClipLength) { position = ClipLength; state = MediaState.REACHED_END; }
        }
        return state;
    }
}
