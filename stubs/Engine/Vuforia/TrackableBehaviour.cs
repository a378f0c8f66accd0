// Stand-in for Vuforia's TrackableBehaviour and ITrackableEventHandler: a target the camera can see, and its listeners.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NOT_FOUND = -1, UNKNOWN, UNDEFINED, DETECTED, TRACKED, EXTENDED_TRACKED }

        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
        internal DataSet dataSet;
        public Trackable Trackable { get; internal set; }
        public string TrackableName { get { return Trackable.Name; } }
        public Status CurrentStatus { get; private set; } = Status.NOT_FOUND;

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { handlers.Add(handler); }

        internal void SetStatus(Status status)
        {
            Status previous = CurrentStatus;
            if (previous == status) return;
            CurrentStatus = status;
            foreach (ITrackableEventHandler h in handlers.ToArray())
            {
                try { h.OnTrackableStateChanged(previous, status); }
                catch (Exception e) { EngineHost.Report(e); }
            }
        }
    }
}
