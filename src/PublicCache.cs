/*
 * Static fields shared by all scenes for the life of the process. Apart from _CurrentSceneName,
 * they stay null or zero until other code assigns them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DorriRo
{
  public class PublicCache {

    public static string _DeviceUUID;
    //上一个场景的名字
    public static string _CurrentSceneName = "Main";
    //客户端软件的版本号
    public static string _AppVerName, _AppVerBuild, _AppVerBundle;

    public static List<QCARAction> _QCARActions;
    //APPData数据
    public static AppData _APPData;

    //当前在挖掘的产品
    public static Product _CurrentProduct;

    public static float _NGUI_WIDTH;
    public static float _NGUI_HEIGHT;

    public static string _TrackName;
    public static SeparateModelAction _SModelAction;
  }
}
