/*
 * Plays a frame sequence on the attached UITexture by loading Texture2D resources named
 * FrameNamePrex plus the frame index. Each Update adds elapsed time and, once a frame interval has
 * passed, steps one frame forward, or backward while ping-ponging. Frames are loaded on demand
 * rather than kept in memory.
 */
using UnityEngine;

namespace DorriRo
{
  public class KeyFrameAnimation : MonoBehaviour {
    //图片名称前缀
    public string FrameNamePrex;

    //图片总数
    public int FrameCount = 1;
    //是否动画倒序播放
    public bool CanBackPlay;

    private UITexture Texture;
    private float timeElapsed;
    private int currentFrame;
    private bool isBackPlaying;

    /// <summary>
    /// Frame interval is 1/FPS seconds; with FPS 0 the interval is infinite and the animation never
    /// advances.
    /// </summary>
    public float FPS = 24f;

    void Awake()
    {
      if (Texture == null)
      {
        Texture = GetComponent<UITexture>();
      }
    }

    void Start() {

    }
    
    void Update() {
      AutoPlayTexture ();
    }

    void AutoPlayTexture()
    {
      //在Frame rate控制下逐帧播放某帧  
      timeElapsed += Time.deltaTime;
      // The timer resets to 0 instead of subtracting the interval, so leftover time is dropped and
      // at most one frame advances per Update.
      if (timeElapsed >= (1.0f / this.FPS))
      {
        timeElapsed = 0;
        if (!isBackPlaying)
        {
          if (currentFrame < this.FrameCount)
          {
            //加载
            DynamicLoadUnload(currentFrame);
            currentFrame++;
          }
          else
          {
            // Trace with FrameCount 3: frames 0, 1 and 2 load, then this tick only switches
            // direction; backward play then loads 2, 1 and 0, and the tick at 0 turns forward play
            // back on.
            this.isBackPlaying = CanBackPlay;
            if (!isBackPlaying)
            {
              currentFrame = 0;
              DynamicLoadUnload(currentFrame);
            }
          }
        }
        else
        {
          if (currentFrame > 0)
          {
            currentFrame--;
            //加载
            DynamicLoadUnload(currentFrame);
          }
          else
          {
            currentFrame = 0;
            this.isBackPlaying = false;
          }
        }
      }    
    }

    void DynamicLoadUnload(int curframe)
    {
      // Frames 0, 30, 60 and so on also release unused assets, after the reference to the previous
      // frame has been cleared.
      if (curframe % 30 == 0)
      {
        Resources.UnloadUnusedAssets();
      }
      Texture.mainTexture = null;
      Texture.mainTexture = (Texture2D)Resources.Load(FrameNamePrex + curframe.ToString(), typeof(Texture2D));
    }

    void OnDestroy(){
      Texture.mainTexture = null;
      Texture = null;
      MELRAZOUnityFoundation.LogUtil.Log ("OnDestroy : "+this.GetType().Name);
    }
  }
}
