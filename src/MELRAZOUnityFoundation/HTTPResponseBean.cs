namespace MELRAZOUnityFoundation
{
    /// <summary>
    /// 接口返回: the backend's envelope {"result":0,"isSuccess":true,"desc":"…","data":…}.
    /// data holds the type the caller asked JSONUtil for.
    /// </summary>
    public class HTTPResponseBean
    {
        public int result;
        public bool isSuccess;
        public string desc;
        public object data;
    }
}
