// Stand-in for NGUI's UIButton: a click sends method to target, or to the nearest ancestor (itself included) that has it.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public string method;
    public GameObject target;

    void OnClick()
    {
        GameObject receiver = target;
        for (Transform t = transform; receiver == null && t != null; t = t.parent)
            foreach (Component c in t.gameObject.components)
                if (c != this && EngineHost.FindMethod(c.GetType(), method) != null) receiver = t.gameObject;
        if (receiver != null) receiver.SendMessage(method);
    }
}
