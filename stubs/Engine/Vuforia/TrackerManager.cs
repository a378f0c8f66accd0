// Stand-in for Vuforia's TrackerManager and StateManager: the ObjectTracker once Vuforia runs, and the targets datasets made.
using System.Collections.Generic;

namespace Vuforia
{
    public class TrackerManager
    {
        public static TrackerManager Instance { get; private set; } = new TrackerManager();
        internal ObjectTracker tracker;
        readonly StateManager stateManager = new StateManager();

        public T GetTracker<T>() where T : class { return tracker as T; }
        public StateManager GetStateManager() { return stateManager; }
        internal static void Forget() { Instance = new TrackerManager(); }
    }

    public class StateManager
    {
        internal readonly List<TrackableBehaviour> behaviours = new List<TrackableBehaviour>();
        public IEnumerable<TrackableBehaviour> GetTrackableBehaviours() { return behaviours.FindAll(b => b != null); }
    }
}
