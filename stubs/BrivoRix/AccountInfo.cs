// Stand-in for the BrivoRix SDK's AccountInfo (the SDK is not on this machine): a platform account
// as the SDK's friend and rank answers list them; it keeps the JSON it was made from.
using System.Collections.Generic;
using LitJson;

namespace BrivoRix.Unity3d
{
    public class AccountInfo
    {
        JsonData _data;

        public static AccountInfo fromJsonData(JsonData data)
        {
            AccountInfo account = new AccountInfo();
            account._data = data;
            return account;
        }

        public static IList<AccountInfo> ListFromJsonData(JsonData data)
        {
            List<AccountInfo> list = new List<AccountInfo>();
            for (int i = 0; i < data.Count; i++) list.Add(fromJsonData(data[i]));
            return list;
        }

        public JsonData toJsonData() { return _data; }
    }
}
