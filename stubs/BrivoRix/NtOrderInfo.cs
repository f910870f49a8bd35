// Stand-in for the BrivoRix SDK's order types (the SDK is not on this machine): an order as the
// SDK hands it to the game in an order-check answer, and its status.
using LitJson;

namespace BrivoRix.Unity3d
{
    public enum OrderStatus
    {
        OS_SDK_CHECK_OK,
        OS_SDK_CHECK_ERROR
    }

    public class NtOrderInfo
    {
        public string orderId = "";
        public string productId = "";
        public string orderDesc = "";
        public string payChannel = "";
        public int productCount = 1;
        public float productCurrentPrice;
        public string transactionReceipt = "";
        public OrderStatus orderStatus = OrderStatus.OS_SDK_CHECK_ERROR;

        public static NtOrderInfo FromJsonData(JsonData data)
        {
            NtOrderInfo order = new NtOrderInfo();
            order.orderId = (string)data["orderId"];
            order.productId = (string)data["productId"];
            order.orderDesc = (string)data["orderDesc"];
            order.payChannel = (string)data["payChannel"];
            order.productCount = (int)data["productCount"];
            order.productCurrentPrice = (float)(double)data["productCurrentPrice"];
            order.transactionReceipt = (string)data["transactionReceipt"];
            order.orderStatus = (OrderStatus)(int)data["orderStatus"];
            return order;
        }

        internal JsonData ToJsonData()
        {
            JsonData data = new JsonData();
            data["orderId"] = orderId ?? "";
            data["productId"] = productId ?? "";
            data["orderDesc"] = orderDesc ?? "";
            data["payChannel"] = payChannel ?? "";
            data["productCount"] = productCount;
            data["productCurrentPrice"] = (double)productCurrentPrice;
            data["transactionReceipt"] = transactionReceipt ?? "";
            data["orderStatus"] = (int)orderStatus;
            return data;
        }
    }
}
