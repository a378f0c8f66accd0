/*
 * Fetches app configuration and uploads a screenshot, both from endpoints under one root URL, and
 * hands each caller an HTTPResponseBean. Each method builds a request with the shared HTTP
 * builder, a 30 connect timeout and all network types allowed. When the request finishes, the
 * response text is logged and turned into a bean on a background task. The callback then runs
 * through UnityTask.RunOnMain, so callers can safely touch Unity objects.
 */
using UnityEngine;

using MELRAZOUnityFoundation;

/// <summary>
/// HTTPAPI HTTP 接口类
/// </summary>
namespace DorriRo
{
    public class HTTPAPI
    {
        public HTTPAPI() { }

        /// <summary>
        /// Both methods take this callback, which gets either the bean parsed from the server
        /// response or a failure bean built locally.
        /// </summary>
        public delegate void HttpDelegate(HTTPResponseBean bean);

        /// <summary>
        /// Both endpoint paths are appended to this root; for example, "App/config" becomes the
        /// full configuration URL.
        /// </summary>
        static string HTTPAPI_ROOT_URL = "http://api.example/Api/";

        /// <summary>
        /// 初始化API
        /// </summary>
        public static void InitAPI()
        {
        }

        public static void GetAppData(HttpDelegate callback)
        {
            InitAPI();
            MELRAZOUnityFoundation.HTTP.Create().SetUrl(HTTPAPI_ROOT_URL + "App/config")
                    .SetConnectTimeout(30).SetAllowNetworkType(AllowNetWorkType.ALL)
                    .SetFinishedCallBack((HTTPCode code, string content, string error) =>
                    {
                        UnityTask.Run(() =>
                        {
                            // The content is logged before the code is checked, so it is logged
                            // for failed requests too.
                            LogUtil.Log("content:" + content);
                            HTTPResponseBean bean = null;
                            // Only SUCCESS counts as a response to parse; any other code becomes a
                            // local failure bean.
                            if (code == HTTPCode.SUCCESS)
                            {
                                // The AppData type argument sets how the bean's data field is
                                // parsed for this endpoint.
                                bean = JSONUtil.ToHTTPResponseBean<AppData>(content);
                            }
                            else
                            {
                                bean = new HTTPResponseBean();
                                bean.desc = error;
                                bean.data = null;
                                // For every non-SUCCESS code, callers see this result value with
                                // the transport's error text in desc.
                                bean.result = -9999;
                                bean.isSuccess = false;
                            }
                            UnityTask.RunOnMain(() =>
                            {
                                // This hop back to the main thread is needed because the bean was
                                // built on a background task.
                                callback(bean);
                            });
                        });
                    }).POST();
        }

        public static void UploadScreenShot(HttpDelegate callback, string fieldName, byte[] data, string fileName)
        {
            InitAPI();
            MELRAZOUnityFoundation.HTTP.Create().SetUrl(HTTPAPI_ROOT_URL + "App/uploadScreenshot")
                    .SetConnectTimeout(30).SetAllowNetworkType(AllowNetWorkType.ALL)
                    .SetFinishedCallBack((HTTPCode code, string content, string error) =>
                    {
                        UnityTask.Run(() =>
                        {
                            LogUtil.Log("content:" + content);
                            HTTPResponseBean bean = null;
                            if (code == HTTPCode.SUCCESS)
                            {
                                // Unlike GetAppData, this endpoint's payload is parsed as a plain
                                // string.
                                bean = JSONUtil.ToHTTPResponseBean<string>(content);
                            }
                            else
                            {
                                bean = new HTTPResponseBean();
                                bean.desc = error;
                                bean.data = null;
                                bean.result = -9999;
                                bean.isSuccess = false;
                            }
                            UnityTask.RunOnMain(() =>
                            {
                                callback(bean);
                            });
                        });
                    }).UploadFile(fieldName,data,fileName);
        }
    }
}
