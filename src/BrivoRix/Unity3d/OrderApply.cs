/*
 * Requests a payment order from a remote HTTP service and reports the outcome as a Payment. apply
 * posts uid, goods_name and price as a form and signs them with HMAC-SHA1 keyed by ApiKey. The
 * signed string joins the method, a Unix timestamp, the parameters and the request path. The
 * signature and timestamp go out as headers. apply then waits for the reply and reads the order id
 * from its JSON, or keeps the error text.
 */
using LitJson;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;


namespace BrivoRix.Unity3d
{ 
	public class OrderApply : MonoBehaviour
	{
		private static readonly string GameId = "YOUR_GAME_ID";
		private static readonly string ApiKey = "YOUR_API_KEY";
		private static readonly string ApplyOrderUrl = "https://service.payments.example/mpay/games/" + GameId + "/orders"; 

		private static byte[] HmacSha1Sign(string key, string input)
		{
			HMACSHA1 hmacsha1 = new HMACSHA1(Encoding.GetEncoding("utf-8").GetBytes(key));
			byte[] array = Encoding.GetEncoding("utf-8").GetBytes(input);
			MemoryStream inputStream = new MemoryStream(array);

			return hmacsha1.ComputeHash(inputStream);
		}

		private static int CurrentTimestamp()
		{
			// Whole seconds since the Unix epoch in UTC, truncated: 90.7 seconds gives 90.
			return (int)(System.DateTime.Now.ToUniversalTime() - new System.DateTime(1970, 1, 1)).TotalSeconds;
		}

		/// <summary>
		/// Apply the order.
		/// </summary>
		/// <param name="uid">User identifier.</param>
		/// <param name="goods_name">Goods name.</param>
		/// <param name="price">Price.</param>
		public static Payment apply(string uid, string goods_name, string price)
		{
			WWWForm form = new WWWForm();
			form.AddField("uid", uid);
			form.AddField("goods_name", goods_name);
			form.AddField("price", price);

			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("uid", uid);
			parameters.Add("goods_name", goods_name);
			parameters.Add("price", price);

			StringBuilder paramString = new StringBuilder();

			int i = 0;
			// Builds "key=value" pairs joined by "&", such as "uid=7&goods_name=gem&price=1", in
			// Dictionary enumeration order; values are not URL-encoded.
			foreach (string key in parameters.Keys) 
			{
				if (i > 0) 
				{
					paramString.AppendFormat("&{0}={1}", key, parameters [key]);
				}
				else 
				{
					paramString.AppendFormat("{0}={1}", key, parameters [key]);
				}

				i++;
			}

			int timestamp = CurrentTimestamp();
			// The path repeats the part of ApplyOrderUrl after the host, so the signed content
			// names the same endpoint the request is sent to.
			string content = "POST\n" + timestamp + "\n" + paramString.ToString() + "\n" + "/mpay/games/" + GameId + "/orders";
			string sign = System.Convert.ToBase64String(HmacSha1Sign(ApiKey, content));

			Dictionary<string, string> headers = new Dictionary<string, string>();
 			headers.Add("Content-Type", "application/x-www-form-urlencoded; charset=utf-8");
			headers.Add("Authorization", "MPAY :" + sign);
			headers.Add("X-Mpay-Timestamp", "" + timestamp);

			WWW www = new WWW (ApplyOrderUrl, form.data, headers);
			// Blocks the calling thread until the request completes.
			while(!www.isDone)
			{
				//idle
			}

			var payment = new Payment();
			// Expects the reply JSON to hold an "order" object with a string "id".
			if (www.error == null) 
			{
				string json = www.text;
				JsonData order = JsonMapper.ToObject (json);
				JsonData orderData = order ["order"];
				payment.success = true;
				payment.order_id = (string)orderData ["id"];
			} 
			else 
			{
				payment.success = false;
				payment.error_msg = www.error;
			}

			return payment;
		}
	}

	/// <summary>
	/// order_id is set only on success, error_msg only on failure.
	/// </summary>
	public class Payment
	{
		public bool success;
		public string order_id;
		public string error_msg;
	}
}
