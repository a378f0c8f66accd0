using UnityEngine;

namespace DorriRo
{
  public class QCARAction:MonoBehaviour {
    /// <summary>
    /// Default does nothing and returns false; subclasses override either overload.
    /// </summary>
    public virtual bool TrackLost (string markerName){return false;}
    public virtual void TrackLost () {}
  }
}
