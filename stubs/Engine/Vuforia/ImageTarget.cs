// Stand-in for Vuforia's Trackable and ImageTarget: an image target's name and size, from its dataset.
using UnityEngine;

namespace Vuforia
{
    public interface Trackable { string Name { get; } }

    public class ImageTarget : Trackable
    {
        readonly Vector3 size;
        public ImageTarget(string name, float width, float height) { Name = name; size = new Vector3(width, height, 0); }
        public string Name { get; private set; }
        public Vector3 GetSize() { return size; }
    }
}
