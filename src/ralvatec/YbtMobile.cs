/*
 * Prepares signed requests for a mobile payment flow and checks the signatures on its callbacks.
 * CreateForm and CreateUrl sign the same four values under one command and deliver them as a
 * hidden-field form or as a query string. CreateYbtMobile signs the order details, sends them to
 * the endpoint and parses the reply into a result object. The two VerifyCallback overloads rebuild
 * the signature from callback fields, with the merchant first, and compare it to the received
 * hmac. All requests share the static nodeAuthorizationURL, which differs from the Ybt class's
 * endpoint.
 */
using System;
using System.Text;
using System.Web;
using com.ralvatec;

namespace com.ralvatec
{
	/// <summary>
	/// YbtMobile 的摘要说明。
	/// </summary>
	public class YbtMobile:FormatQueryString
	{
		public YbtMobile()
		{
		}

		/// <summary>
		/// Generate form HTML
		/// </summary>
		public static String CreateForm(String merchantId, String keyValue, String orderId,
			String merchantCallbackURL, String formName)
		{
			// Signs the command, merchant, order and callback URL in that order. CreateUrl uses
			// the same order, so the form and the URL carry the same signature for the same
			// inputs.
			Digest d = new Digest();
			String p0_Cmd = "CreateYbtMobile";
			String hmacSource = "";
			hmacSource += p0_Cmd;
			hmacSource += merchantId;
			hmacSource += orderId;
			hmacSource += merchantCallbackURL;
			String hmac = d.HmacSign(hmacSource, keyValue);

			string result = "";
			// As with Ybt.CreateForm, no submit control is emitted; the embedding page has to
			// submit the form.
			result += "<form name='" + System.Web.HttpUtility.HtmlAttributeEncode(formName) + "' action='" + nodeAuthorizationURL + "' method='post'>";
			result += "<input type='hidden' name='p0_Cmd' value='" + p0_Cmd + "'>";
			result += "<input type='hidden' name='p1_MerId' value='" + System.Web.HttpUtility.HtmlAttributeEncode(merchantId) + "'>";
			result += "<input type='hidden' name='p2_Order' value='" + System.Web.HttpUtility.HtmlAttributeEncode(orderId) + "'>";
			result += "<input type='hidden' name='p8_Url' value='" + System.Web.HttpUtility.HtmlAttributeEncode(merchantCallbackURL) + "'>";
			result += "<input type='hidden' name='hmac' value='" + hmac + "'>";
			result += "</form>";

			return result;

		}

        /// <summary>
        /// Generate url
        /// </summary>
        public static String CreateUrl(String merchantId, String keyValue, String orderId,String merchantCallbackURL)
        {
            // Produces the same signed request as CreateForm, carried as a query string so it can
            // be used as a plain link or redirect.
            Digest d = new Digest();

            String p0_Cmd = "CreateYbtMobile";
            String hmacSource = "";
            hmacSource += p0_Cmd;
            hmacSource += merchantId;
            hmacSource += orderId;
            hmacSource += merchantCallbackURL;
            String hmac = d.HmacSign(hmacSource, keyValue);

            string url = "";

            url += nodeAuthorizationURL;
            url += "?p0_Cmd=" + p0_Cmd;
            url += "&p1_MerId=" + merchantId;
            url += "&p2_Order=" + orderId;
            // Only the callback URL is encoded, as GB2312, because its own ':', '/', '?' and '&'
            // would otherwise break the query. The merchant and order values are appended raw.
            url += "&p8_Url=" + System.Web.HttpUtility.UrlEncode(merchantCallbackURL, System.Text.Encoding.GetEncoding("gb2312"));
            url += "&hmac=" + hmac;

            return url;
        }

		/// <summary>
		/// 创建快捷订单。
		/// 返回‘0’表示调用失败。
		/// 否则返回yibaotongWap订单号。
		/// </summary>
		public static YbtMobileCreateYbtMobileOrderResult CreateYbtMobile(String merchantId, String keyValue,
			String merchantCallbackURL,
			String orderId, String amount, String productId, String productDesc, 
			String buyerTel)
		{
			// The command here differs from the one CreateForm and CreateUrl use.
			String p0_Cmd = "CreateYbtMobileOrder";
			String hmacSource = "";
			String hmac = "";
			String str = "";
			Digest	d = new Digest();
			HttpUtils httpPost = new HttpUtils();

			hmacSource += p0_Cmd;
			hmacSource += merchantId;
			hmacSource += orderId;
			hmacSource += amount;
			hmacSource += productId;
			hmacSource += productDesc;
			hmacSource += merchantCallbackURL;
			hmacSource += buyerTel;
			// The signature covers the raw values. On the wire, the product id, product
			// description and callback URL are GB2312 URL-encoded, while the amount and buyer
			// phone go out unencoded.
			hmac = d.HmacSign(hmacSource, keyValue);

			str = "p0_Cmd=" + p0_Cmd;
			str += "&p1_MerId=" + merchantId;
			str += "&p2_Order=" + orderId;
			str += "&p3_Amt=" + amount;
			str += "&p5_Pid=" + System.Web.HttpUtility.UrlEncode(productId, System.Text.Encoding.GetEncoding("gb2312"));
			str += "&p7_Pdesc=" + System.Web.HttpUtility.UrlEncode(productDesc,System.Text.Encoding.GetEncoding("gb2312"));
			str += "&p8_Url=" + System.Web.HttpUtility.UrlEncode(merchantCallbackURL, System.Text.Encoding.GetEncoding("gb2312"));
			str += "&pe_BuyerTel=" + buyerTel;
			str += "&hmac=" + hmac; 

			String result = httpPost.SendRequest(nodeAuthorizationURL, str);

			// Unlike Ybt's bargain queries, none of these reply values are URL-decoded. Each one
			// is exactly what GetQueryString extracts.
			String rCode = GetQueryString("r1_Code", result);
			String r2_TrxId = GetQueryString("r2_TrxId", result);
			String r3_Amt = GetQueryString("r3_Amt", result);
			String r6_Order = GetQueryString("r6_Order", result);
			String rp_PayerMobile = GetQueryString("rp_PayerMobile", result);
			String rq_ReturnMsg = GetQueryString("rq_ReturnMsg", result);

			YbtMobileCreateYbtMobileOrderResult rs = new YbtMobileCreateYbtMobileOrderResult(
				rCode,
				r2_TrxId,
				r3_Amt,
				r6_Order,
				rp_PayerMobile,
				rq_ReturnMsg,
				result);
			return rs;


		}

		/// <summary>
		/// Check if the HMAC of callback is valid
		/// </summary>
		public static Boolean VerifyCallback(String merchantId, String keyValue,
			String r0_Cmd, 
			String r1_Code, 
			String r6_Order,
			String r7_Uid,
			String rp_PayerMobile,
			String rq_ReturnMsg,
			String hmac)
		{
			// The signature order is merchant, command, code, order, payer mobile, then message.
			Digest d = new Digest();

			String hmacSource = "";
			hmacSource += merchantId;
			hmacSource += r0_Cmd;
			hmacSource += r1_Code;
			hmacSource += r6_Order;
			hmacSource += rp_PayerMobile;
			hmacSource += rq_ReturnMsg;
			String myHmac = d.HmacSign(hmacSource, keyValue);

			// An ordinal, case-sensitive comparison against the signature just computed.
			if (hmac == myHmac)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Check if the HMAC of callback is valid
		/// </summary>
		public static Boolean VerifyCallback(String merchantId, String keyValue,
			String r0_Cmd, 
			String r1_Code,
			String r2_TrxId,
			String r3_Amt,
			String r4_Cur,
			String r5_Pid,
			String r6_Order,
			String r7_Uid,
			String r8_MP,
			String r9_BType,
			String hmac)
		{
			// The 13-argument overload signs the merchant and then each of the eleven callback
			// fields, r0 to r9, in parameter order.
			Digest d = new Digest();
			
			String hmacSource = "";
			hmacSource += merchantId;
			hmacSource += r0_Cmd;
			hmacSource += r1_Code;
			hmacSource += r2_TrxId;
			hmacSource += r3_Amt;
			hmacSource += r4_Cur;
			hmacSource += r5_Pid;						
			hmacSource += r6_Order;
			hmacSource += r7_Uid;				
			hmacSource += r8_MP;				
			hmacSource += r9_BType;	
			String myHmac = d.HmacSign(hmacSource, keyValue);

			if (hmac == myHmac)
                return true;
            else
                return false;            
		}
		/// <summary>
		/// The endpoint for every request built in this class.
		/// </summary>
		private static String nodeAuthorizationURL = "https://www.ralvatec.com/app-merchant-proxy/node";
	}
    
    /// <summary>
    /// Holds the parsed reply of CreateYbtMobile, plus the full raw reply in ReturnAllPara. The
    /// fields are public and unvalidated.
    /// </summary>
    public class YbtMobileCreateYbtMobileOrderResult
    {
        public String ReturnCode;
        public String ReturnTrxId;
        public String ReturnAmt;
        public String ReturnOrder;
        public String ReturnPayerMobile;
        public String ReturnReturnMsg;
        public String ReturnAllPara;

        public YbtMobileCreateYbtMobileOrderResult(
            String returnCode,
            String returnTrxId,
            String returnAmt,
            String returnOrder,
            String returnPayerMobile,
            String returnReturnMsg,
            String returnAllPara
            )
        {
            ReturnCode = returnCode;
            ReturnTrxId = returnTrxId;
            ReturnAmt = returnAmt;
            ReturnOrder = returnOrder;
            ReturnPayerMobile = returnPayerMobile;
            ReturnReturnMsg = returnReturnMsg;
            ReturnAllPara = returnAllPara;
        }
    }
}
