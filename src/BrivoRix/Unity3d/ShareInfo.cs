/*
 * Holds the settings for one share request and turns them into a JsonData object for the native
 * share call. The fields are filled by the caller, and ToJsonData chooses key names by the
 * platform the game runs on.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace BrivoRix.Unity3d
{
    //分享接口参数类
    public class ShareInfo
    {
        public const string SCOPE_TOUSER = "SCOPE_TOUSER";
        public const string SCOPE_MULTIUSER = "SCOPE_MULTIUSER";
        public const string SCOPE_CIRCLE = "SCOPE_CIRCLE";

        public const string TYPE_INVITE = "TYPE_INVITE";
        public const string TYPE_IMAGE = "TYPE_IMAGE";
        public const string TYPE_LINK = "TYPE_LINK";
        public const string TYPE_VIDEO = "TYPE_VIDEO";

        public string shareScope;
        public string shareType;
        /// <summary>
        /// Starts as an empty list, so serializing it never meets a null list unless a caller
        /// replaces it.
        /// </summary>
        public IList<string> toUserList = new List<string>();
        public string toUser;
        public string title;
        public string desc;
        public string image;
        public string text;
        public string link;
        public string u3dshareThumb;
        public string u3dShareBitmap;
        public int shareChannel = 0;

        public string shareCommunity;
        // ios share local image
        public string localImage;

        public ShareInfo()
        {

        }

        /// <summary>
        /// Fields common to every platform are always written. toUserList is written as a JSON text
        /// string, for example "[\"a\",\"b\"]", not as a nested array. Android uses the keys
        /// "scope" and "type" and adds the thumbnail, bitmap and channel. iOS uses "shareScope" and
        /// "shareType" plus the local image and community. On any other platform only the common
        /// fields are sent.
        /// </summary>
        public JsonData ToJsonData()
        {
            JsonData jsonData = new JsonData();
            jsonData["toUser"] = toUser;
            jsonData["title"] = title;
            jsonData["desc"] = desc;
            jsonData["image"] = image;
            jsonData["text"] = text;
            jsonData["link"] = link;
            jsonData["toUserList"] = JsonMapper.ToJson(toUserList);

            if (Application.platform == RuntimePlatform.Android)
            {
                jsonData["u3dshareThumb"] = u3dshareThumb;
                jsonData["u3dShareBitmap"] = u3dShareBitmap;
                jsonData["scope"] = shareScope;
                jsonData["type"] = shareType;
                jsonData["shareChannel"] = shareChannel;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                jsonData["localImage"] = localImage;
                jsonData["shareScope"] = shareScope;
                jsonData["shareType"] = shareType;
                jsonData["shareCommunity"] = shareCommunity;
            }
            return jsonData;
        }
    }
}
