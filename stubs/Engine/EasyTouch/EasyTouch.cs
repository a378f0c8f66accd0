// Stand-in for the EasyTouch kit: the simple-tap event and the gesture it carries, raised by the host's tap.
using System;
using UnityEngine;

public class Gesture
{
    public GameObject pickedObject;
}

public class EasyTouch : MonoBehaviour
{
    public delegate void SimpleTapHandler(Gesture gesture);
    public static event SimpleTapHandler On_SimpleTap;

    public static void Tap(GameObject picked)
    {
        if (On_SimpleTap == null) return;
        foreach (SimpleTapHandler handler in On_SimpleTap.GetInvocationList())
        {
            try { handler(new Gesture { pickedObject = picked }); }
            catch (Exception e) { EngineHost.Report(e); }
        }
    }
}
