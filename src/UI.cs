/*
 * UIManager is a lazily created singleton that instantiates view prefabs and keeps them in
 * creation order. The last entry in _views counts as the top view.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DorriRo
{
  public class UIManager {
    private static UIManager _instance;

    /// <summary>
    /// 单例
    /// </summary>
    /// <value>The instance.</value>
    public static UIManager Instance {
      get {
        if(_instance == null){
          _instance = new UIManager();
        }
        return _instance;
      }
    }
    
    private UIManager(){}
    
    //加载的UI预制
    public List<UIView> _views = new List<UIView>();
    
    /// <summary>
    /// 加载创建view
    /// </summary>
    /// <returns>The view.</returns>
    /// <param name="name">Name.</param>
    public UIView CreateView( string name )
    {
      UIView view = null;
      // The name must match a prefab under a Resources/Prefab folder; otherwise the prefab is null
      // and Instantiate throws.
      GameObject prefab = Resources.Load("Prefab/" + name, typeof(GameObject)) as GameObject;
      GameObject obj = Object.Instantiate(prefab);
      
      obj.name = name;
      
      // Null if the prefab has no UIView component; the null is still added to the list.
      view = obj.GetComponent<UIView>();
      
      GameObject parentObj = GameObject.Find("UI Root");
      
      // Passing false keeps the prefab's local position, rotation and scale instead of preserving
      // its world transform.
      if(parentObj != null)
        obj.transform.SetParent(parentObj.transform, false);
      
      _views.Add(view);
      
      prefab = null;
      obj = null;
      parentObj = null;
      
      return view;
    }
    
    public void RemoveView( UIView view ){
      if(_views.Contains(view))
      {
        // Removes only the first matching entry; the GameObject itself is not destroyed.
        _views.Remove(view);
      }
    }
    /// <summary>
    /// check is the top window
    /// </summary>
    public bool IsTopView(UIView view)
    {
      // Checking Contains first also guards against reading index -1 when the list is empty.
      if(_views.Contains(view) && _views[_views.Count - 1] == view )
        return true;
      
      return false;
    }
  }
  
  
  public class UIView : MonoBehaviour {
    public const long PRESS_BACK_SLEEP_TIME = 250L;
    /// <summary>
    /// Static, so the value is shared by every view instead of stored per view.
    /// </summary>
    public static long _LastPressBackKeyTime = 0L;
  }
}
