// Stand-in for Vuforia's ObjectTracker and DataSet: image-target datasets read from StreamingAssets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using UnityEngine;

namespace Vuforia
{
    public class ObjectTracker
    {
        readonly List<DataSet> active = new List<DataSet>();
        public bool IsActive { get; private set; }

        public DataSet CreateDataSet() { return new DataSet(); }
        public bool ActivateDataSet(DataSet dataSet)
        {
            if (IsActive || dataSet == null) return false;
            if (!active.Contains(dataSet)) active.Add(dataSet);
            return true;
        }
        internal bool Tracks(DataSet dataSet) { return active.Contains(dataSet); }
        public bool Start() { IsActive = true; return true; }
        public void Stop() { IsActive = false; }
    }

    public class DataSet
    {
        // <ImageTarget name="Cat" size="w h"/> anywhere in the document; false when missing or invalid.
        public bool Load(string path, VuforiaUnity.StorageType storageType)
        {
            var targets = new List<ImageTarget>();
            try
            {
                foreach (XElement e in XDocument.Load(Application.streamingAssetsPath + "/" + path).Descendants("ImageTarget"))
                {
                    string[] size = e.Attribute("size").Value.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    targets.Add(new ImageTarget(e.Attribute("name").Value,
                        float.Parse(size[0], CultureInfo.InvariantCulture), float.Parse(size[1], CultureInfo.InvariantCulture)));
                }
            }
            catch (Exception) { return false; }
            if (targets.Count == 0) return false;
            foreach (ImageTarget t in targets)
            {
                TrackableBehaviour tb = new GameObject().AddComponent<TrackableBehaviour>();
                tb.Trackable = t;
                tb.dataSet = this;
                TrackerManager.Instance.GetStateManager().behaviours.Add(tb);
            }
            return true;
        }
    }
}
