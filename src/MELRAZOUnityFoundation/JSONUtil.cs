using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MELRAZOUnityFoundation
{
    /// <summary>
    /// JSON 工具 (Newtonsoft).
    /// </summary>
    public static class JSONUtil
    {
        /// <summary>The result of a bean made from a reply that is not the envelope.</summary>
        public const int NOT_ENVELOPE = -1;

        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            // Strings stay strings: an id or a desc that looks like a date is not rewritten.
            DateParseHandling = DateParseHandling.None
        };

        /// <summary>The envelope to a bean, data converted to T. Never throws: a reply that is not
        /// the envelope gives a failed bean whose desc says why.</summary>
        public static HTTPResponseBean ToHTTPResponseBean<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return Fail("empty reply");
            JObject envelope;
            try
            {
                envelope = JsonConvert.DeserializeObject<JToken>(json, Settings) as JObject;
            }
            catch (JsonException e)
            {
                return Fail("reply is not JSON: " + e.Message);
            }
            if (envelope == null) return Fail("reply is not a JSON object");

            JToken result = envelope["result"], isSuccess = envelope["isSuccess"];
            if (result == null || result.Type != JTokenType.Integer || isSuccess == null || isSuccess.Type != JTokenType.Boolean)
            {
                return Fail("reply lacks the envelope's result and isSuccess");
            }
            HTTPResponseBean bean = new HTTPResponseBean();
            bean.result = (int)result;
            bean.isSuccess = (bool)isSuccess;
            JToken desc = envelope["desc"], data = envelope["data"];
            bean.desc = desc == null || desc.Type == JTokenType.Null ? null : desc.ToString();
            if (data != null && data.Type != JTokenType.Null)
            {
                try
                {
                    bean.data = data.ToObject<T>();
                }
                catch (Exception e)
                {
                    return Fail("reply's data is not a " + typeof(T).Name + ": " + e.Message);
                }
            }
            return bean;
        }

        static HTTPResponseBean Fail(string why)
        {
            HTTPResponseBean bean = new HTTPResponseBean();
            bean.result = NOT_ENVELOPE;
            bean.isSuccess = false;
            bean.desc = why;
            return bean;
        }
    }
}
