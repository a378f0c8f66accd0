// Stand-in for NGUI's UILabel and UITexture: a label's text and a texture widget's texture.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UITexture : MonoBehaviour
{
    public Texture mainTexture;
}
