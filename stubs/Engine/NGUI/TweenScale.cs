// Stand-in for NGUI's TweenScale: moves the transform's localScale between from and to over duration seconds.
using UnityEngine;

public class TweenScale : MonoBehaviour
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    public float duration = 1f;
    float factor;
    int direction = 1;

    public void ResetToBeginning() { factor = direction > 0 ? 0 : 1; Sample(); }
    public void PlayForward() { direction = 1; enabled = true; }
    public void PlayReverse() { direction = -1; enabled = true; }

    void Update()
    {
        // Linear and one-shot here; NGUI's tweens also apply an animation curve, style and delay.
        factor += duration > 0 ? direction * Time.deltaTime / duration : direction;
        bool done = factor <= 0 || factor >= 1;
        factor = Clamp01(factor);
        Sample();
        if (done) enabled = false;
    }

    static float Clamp01(float f) { return f < 0 ? 0 : f > 1 ? 1 : f; }
    void Sample() { transform.localScale = from + (to - from) * factor; }
}
