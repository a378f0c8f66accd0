// Stand-in for Android's com.unity3d.player.UnityPlayer: the current activity, and messages from Java to a GameObject.
using System.Threading;
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static AndroidJavaObject currentActivity = new AndroidJavaObject();

        // Runs at the next frame on the main thread, as Unity does.
        public static void UnitySendMessage(string obj, string method, string message)
        {
            SynchronizationContext.Current.Post(_ =>
            {
                GameObject go = GameObject.Find(obj);
                if (go != null) go.SendMessage(method, message);
            }, null);
        }
    }
}
