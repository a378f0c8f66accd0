/*
 * Plain data classes that Newtonsoft.Json reads from and writes to JSON. An AppData object holds
 * app settings plus an array of Product objects, and each Product holds an array of PExplain
 * entries.
 */
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// OptIn means only members marked JsonProperty are read or written, so a new property left without
/// the attribute is ignored by the serializer.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class AppData{
  //debug模式
  [JsonProperty]
  public string debugAPIURL{get;set;}
  //后台的API url
  [JsonProperty]
  public string markerURL{get;set;}
  
  [JsonProperty]
  public int iosBuild{get;set;}
  [JsonProperty]
  public int andBuild{get;set;}
  [JsonProperty]
  public bool logPrint{get;set;}
  [JsonProperty]
  public bool appExpired{get;set;}
  //控制是否审核
  [JsonProperty]
  public bool iosReview{get;set;}
  [JsonProperty]
  public string apkURL{get;set;}
  [JsonProperty]
  public string shareURL{get;set;}
  [JsonProperty]
  public string shareTitle{get;set;}
  [JsonProperty]
  public string shareContent{get;set;}

  /// <summary>
  /// Stays null when the JSON has no products key, so callers must check before iterating.
  /// </summary>
  [JsonProperty]
  public Product[] products{get;set;}
}


[JsonObject(MemberSerialization.OptIn)]
public class PExplain{
  [JsonProperty]
  public string title{get;set;}
  [JsonProperty]
  public string desc{get;set;}
  [JsonProperty]
  public bool isLocal{get;set;}
  [JsonProperty]
  public string picture{get;set;}
}

[JsonObject(MemberSerialization.OptIn)]
public class Product{
  //将要在挖掘的添加后台的产品名称
  [JsonProperty]
  public string name{get;set;}
  [JsonProperty]
  public string desc{get;set;}
  [JsonProperty]
  public string tbid{get;set;}
  [JsonProperty]
  public bool isLocal{get;set;}
  [JsonProperty]
  public string preview{get;set;}
  /// <summary>
  /// Like products, this is null rather than empty when the key is absent.
  /// </summary>
  [JsonProperty]
  public PExplain[] explains{get;set;}
}
