/*
 * Requests the trial list for the signed-in account with its access token. JsonToObject turns the
 * returned JSON array into TryoutItemModel records, replacing any earlier list.
 */
using System.Collections.Generic;
using LitJson;

namespace com.sytelor
{
    /// <summary>
    /// 试用清单 Request 数据模型
    /// </summary>
    public class TryoutRequestModel : RequestModel
    {
        public string access_token;

        public TryoutRequestModel(TokenResponseModel token)
        {
            // Taken once from token, so a refreshed token needs a new request.
            access_token = token.access_token;
        }
    }

    /// <summary>
    /// 试用清单 Response 数据模型
    /// </summary>
    public class TryoutResponseModel : ResponseModel
    {

        public List<TryoutItemModel> list;

        public TryoutResponseModel()
        { }

        public void JsonToObject(string jsonText)
        {
            list = JsonMapper.ToObject<List<TryoutItemModel>>(jsonText);
        }
    }
}
