// Stand-in for what the phone's camera sees: the host sets Vuforia's init result and finds or loses targets by name.
namespace Vuforia
{
    public static class VuforiaHost
    {
        public static VuforiaUnity.InitError InitError = VuforiaUnity.InitError.INIT_SUCCESS;

        public static void Track(string targetName) { Set(targetName, TrackableBehaviour.Status.TRACKED); }
        public static void Lose(string targetName) { Set(targetName, TrackableBehaviour.Status.NOT_FOUND); }

        // Only an active tracker with the target's dataset active reports it.
        static void Set(string targetName, TrackableBehaviour.Status status)
        {
            ObjectTracker tracker = TrackerManager.Instance.tracker;
            if (tracker == null || !tracker.IsActive) return;
            foreach (TrackableBehaviour tb in TrackerManager.Instance.GetStateManager().GetTrackableBehaviours())
                if (tb.TrackableName == targetName && tracker.Tracks(tb.dataSet)) tb.SetStatus(status);
        }
    }
}
