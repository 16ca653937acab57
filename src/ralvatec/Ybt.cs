/*
 * Builds signed requests for a remote payment endpoint and checks the signatures on its callbacks.
 * Each operation joins a fixed command string and its fields, in a set order and with no
 * separators, and signs the result with Digest.HmacSign and the merchant key. CreateForm turns the
 * signed fields into an HTML form of hidden inputs. QueryBargainStatus and CancelOperation instead
 * send a form-encoded request and read named fields from the reply into a result object. The three
 * VerifyCallback overloads rebuild the signature from the callback fields and compare it with the
 * one received. The order of each signature source must stay exactly as written, or the two sides
 * will produce different signatures.
 */
using System;
using System.Text;
using System.Web;
using com.ralvatec;

namespace com.ralvatec
{
	/// <summary>
	/// Ybt 的摘要说明。
	/// </summary>
	public class Ybt:FormatQueryString
	{
		/// <summary>
		/// Every member of the class is static, so instances hold no state and this constructor
		/// does nothing.
		/// </summary>
		public Ybt()
		{
		}
		
		/// <summary>
		/// Generate form HTML
		/// </summary>
		///双击扣款请求
		public static String CreateForm(String merchantId, String keyValue, String p2_Order,
			String p3_Amt, String p3_ConAmt, String p4_Cur, String p8_Url, String pa0_Mode,
			String pb_BusNum, String pb_BusName, String pc_Cycle, String pn_Unit,String ps_StartTime,
			String pt_StopTime,String pv_Ver, String pr_Remark1, String pr_Remark2, String formName)
		{
			// The signature covers the command and all sixteen request values, in argument order.
			// Concatenating a null string adds nothing, so a null argument signs the same as an
			// empty one.
			Digest d = new Digest();
			// The command is the first item in the signature and is written into the form without
			// encoding, because it is a fixed literal.
			String p0_Cmd = "CustomMade";
			String hmacSource = "";
			hmacSource += p0_Cmd;
			hmacSource += merchantId;
			hmacSource += p2_Order;
			hmacSource += p3_Amt;
			hmacSource += p3_ConAmt;
			hmacSource += p4_Cur;
			hmacSource += p8_Url;
			hmacSource += pa0_Mode;
			hmacSource += pb_BusNum;
			hmacSource += pb_BusName;
			hmacSource += pc_Cycle;
			hmacSource += pn_Unit;
			hmacSource += ps_StartTime;
			hmacSource += pt_StopTime;
			hmacSource += pv_Ver;
			hmacSource += pr_Remark1;
			hmacSource += pr_Remark2;
			// The signature is taken over the raw values. The HTML attribute encoding below only
			// protects the markup, and a browser decodes it back on submit, so the endpoint
			// receives the same text that was signed.
			String hmac = d.HmacSign(hmacSource, keyValue);

			string result = "";
			// The form has no submit control. The page that embeds it has to submit it, for
			// example by finding it through formName.
			result += "<form name='" + System.Web.HttpUtility.HtmlAttributeEncode(formName) + "' action='" + nodeAuthorizationURL + "' method='post'>";
			result += "<input type='hidden' name='p0_Cmd' value='" + p0_Cmd + "'>";
			result += "<input type='hidden' name='p1_MerId' value='" + System.Web.HttpUtility.HtmlAttributeEncode(merchantId) + "'>";
			result += "<input type='hidden' name='p2_Order' value='" + System.Web.HttpUtility.HtmlAttributeEncode(p2_Order) + "'>";
			result += "<input type='hidden' name='p3_Amt' value='" + System.Web.HttpUtility.HtmlAttributeEncode(p3_Amt) + "'>";
			result += "<input type='hidden' name='p3_ConAmt' value='" + System.Web.HttpUtility.HtmlAttributeEncode(p3_ConAmt) + "'>";
			result += "<input type='hidden' name='p4_Cur' value='" + System.Web.HttpUtility.HtmlAttributeEncode(p4_Cur) + "'>";
			result += "<input type='hidden' name='p8_Url' value='" + System.Web.HttpUtility.HtmlAttributeEncode(p8_Url) + "'>";
			result += "<input type='hidden' name='pa0_Mode' value='" + System.Web.HttpUtility.HtmlAttributeEncode(pa0_Mode) + "'>";
			result += "<input type='hidden' name='pb_BusNum' value='" + System.Web.HttpUtility.HtmlAttributeEncode(pb_BusNum) + "'>";
			result += "<input type='hidden' name='pb_BusName' value='" + System.Web.HttpUtility.HtmlAttributeEncode(pb_BusName) + "'>";
			result += "<input type='hidden' name='pc_Cycle' value='" + System.Web.HttpUtility.HtmlAttributeEncode(pc_Cycle) + "'>";
			result += "<input type='hidden' name='pn_Unit' value='" + System.Web.HttpUtility.HtmlAttributeEncode(pn_Unit) + "'>";
			result += "<input type='hidden' name='ps_StartTime' value='" + System.Web.HttpUtility.HtmlAttributeEncode(ps_StartTime) + "'>";
			result += "<input type='hidden' name='pt_StopTime' value='" + System.Web.HttpUtility.HtmlAttributeEncode(pt_StopTime) + "'>";
			result += "<input type='hidden' name='pv_Ver' value='" + System.Web.HttpUtility.HtmlAttributeEncode(pv_Ver) + "'>";
			result += "<input type='hidden' name='pr_Remark1' value='" + System.Web.HttpUtility.HtmlAttributeEncode(pr_Remark1) + "'>";
			result += "<input type='hidden' name='pr_Remark2' value='" + System.Web.HttpUtility.HtmlAttributeEncode(pr_Remark2) + "'>";
			// The hmac value is inserted without encoding, like p0_Cmd. Only the caller-supplied
			// values pass through HtmlAttributeEncode.
			result += "<input type='hidden' name='hmac' value='" + hmac + "'>";
			result += "</form>";
			return result;
		}

		/// <summary>
		/// 分期待支付状态查询
		/// </summary>
		public static YbtBargainStatusResult QueryBargainStatus(String merchantId, String keyValue,
			String bargainNum, String pv_Ver, String pr_Remark1, String pr_Remark2)
		{
			// Signs the command, merchant, bargain number, version and the two remarks, in that
			// order. CancelOperation repeats this exact sequence with a different command.
			Digest d = new Digest();
			String p0_Cmd = "BargainStatus";
			String hmacSource = "";

			String hmac = "";
			String str = "";

			HttpUtils httpPost = new HttpUtils();

			hmacSource += p0_Cmd;
			hmacSource += merchantId;
			hmacSource += bargainNum;
			hmacSource += pv_Ver;
			hmacSource += pr_Remark1;
			hmacSource += pr_Remark2;
			hmac = d.HmacSign(hmacSource, keyValue);

			// Only the two remarks are URL-encoded, using GB2312. The other values are appended
			// raw, so an '&' or '=' inside them would split the body into extra or broken fields.
			str = "p0_Cmd=" + p0_Cmd
				+ "&p1_MerId=" + merchantId
				+ "&pb_BargainNum=" + bargainNum
				+ "&pv_Ver=" + pv_Ver
				+ "&pr_Remark1=" + System.Web.HttpUtility.UrlEncode(pr_Remark1, System.Text.Encoding.GetEncoding("gb2312"))
				+ "&pr_Remark2=" + System.Web.HttpUtility.UrlEncode(pr_Remark2, System.Text.Encoding.GetEncoding("gb2312"))
				+ "&hmac=" + hmac; 

			// SendRequest sends the form-encoded body to the shared endpoint. Its text reply is
			// what the fields below are read from.
			String result = httpPost.SendRequest(nodeAuthorizationURL, str);

			// GetQueryString, from the FormatQueryString base, picks each value by name. The code,
			// status and message are kept as received, while the business number, business name
			// and bargain number are URL-decoded as GB2312.
			String returnCode = GetQueryString("r1_Code", result);
			String returnBusNum = System.Web.HttpUtility.UrlDecode(GetQueryString("rb_BusNum", result), System.Text.Encoding.GetEncoding("gb2312"));
			String returnBusName = System.Web.HttpUtility.UrlDecode(GetQueryString("rb_BusName", result), System.Text.Encoding.GetEncoding("gb2312"));
			String returnBargainNum = System.Web.HttpUtility.UrlDecode(GetQueryString("rb_BargainNum", result), System.Text.Encoding.GetEncoding("gb2312"));
			String returnBargainNumStatus = GetQueryString("rs_BargainNumStatus", result);
			String returnReturnMsg = GetQueryString("rq_ReturnMsg", result);

			// The whole raw reply is kept as ReturnAllPara, so callers can still reach fields that
			// are not parsed here.
			YbtBargainStatusResult rs = new YbtBargainStatusResult(returnCode,
				returnBusNum,
				returnBusName,
				returnBargainNum,
				returnBargainNumStatus,
				returnReturnMsg,
				result);
			return rs;
		}

		/// <summary>
		/// Cancel Operation
		/// </summary>
		public static YbtCancelOperationResult CancelOperation(String merchantId, String keyValue,
			String bargainNum, String pv_Ver, String pr_Remark1, String pr_Remark2)
		{
			// Uses the same signature order, body layout and reply parsing as QueryBargainStatus,
			// with only the command changed. The parsed values go into a YbtCancelOperationResult
			// instead.
			Digest d = new Digest();
			String p0_Cmd = "CancelOperation";
			String hmacSource = "";

			String hmac = "";
			String str = "";

			HttpUtils httpPost = new HttpUtils();

			hmacSource += p0_Cmd;
			hmacSource += merchantId;
			hmacSource += bargainNum;
			hmacSource += pv_Ver;
			hmacSource += pr_Remark1;
			hmacSource += pr_Remark2;
			hmac = d.HmacSign(hmacSource, keyValue);

			str = "p0_Cmd=" + p0_Cmd
				+ "&p1_MerId=" + merchantId
				+ "&pb_BargainNum=" + bargainNum
				+ "&pv_Ver=" + pv_Ver
				+ "&pr_Remark1=" + System.Web.HttpUtility.UrlEncode(pr_Remark1, System.Text.Encoding.GetEncoding("gb2312"))
				+ "&pr_Remark2=" + System.Web.HttpUtility.UrlEncode(pr_Remark2, System.Text.Encoding.GetEncoding("gb2312"))
				+ "&hmac=" + hmac; 

			String result = httpPost.SendRequest(nodeAuthorizationURL, str);

			String returnCode = GetQueryString("r1_Code", result);
			String returnBusNum = System.Web.HttpUtility.UrlDecode(GetQueryString("rb_BusNum", result), System.Text.Encoding.GetEncoding("gb2312"));
			String returnBusName = System.Web.HttpUtility.UrlDecode(GetQueryString("rb_BusName", result), System.Text.Encoding.GetEncoding("gb2312"));
			String returnBargainNum = System.Web.HttpUtility.UrlDecode(GetQueryString("rb_BargainNum", result), System.Text.Encoding.GetEncoding("gb2312"));
			String returnBargainNumStatus = GetQueryString("rs_BargainNumStatus", result);
			String returnReturnMsg = GetQueryString("rq_ReturnMsg", result);

			YbtCancelOperationResult rs = new YbtCancelOperationResult(returnCode,
				returnBusNum,
				returnBusName,
				returnBargainNum,
				returnBargainNumStatus,
				returnReturnMsg,
				result);
			return rs;
		}


		/// <summary>
		/// Check if the HMAC of callback is valid
		/// </summary>
		///双击扣款支付结果回调通知
		public static Boolean VerifyCallback(String merchantId, String keyValue,
			String r0_Cmd, 
			String r1_Code,
			String r3_Amt,
			String r3_ConAmt,
			String r6_Order,
			String rb_BusNum,
			String rb_BusName,
			String rb_BargainNum,
			String rc_Cycle,
			String rn_Unit,
			String rs_StartTime,
			String rt_StopTime,
			String rq_ReturnMsg,
			String rr_Remark1,
			String rr_Remark2,
			String hmac)
		{
			// In this callback the signature order is command, code, then merchant. In the
			// requests the merchant comes right after the command, so copying a request's order
			// here would break verification.
			Digest d = new Digest();

			String hmacSource = "";
			hmacSource += r0_Cmd;
			hmacSource += r1_Code;
			hmacSource += merchantId;
			hmacSource += r3_Amt;
			hmacSource += r3_ConAmt;
			hmacSource += r6_Order;
			hmacSource += rb_BusNum;
			hmacSource += rb_BusName;
			hmacSource += rb_BargainNum;
			hmacSource += rc_Cycle;
			hmacSource += rn_Unit;
			hmacSource += rs_StartTime;
			hmacSource += rt_StopTime;
			hmacSource += rq_ReturnMsg;
			hmacSource += rr_Remark1;
			hmacSource += rr_Remark2;
			String myHmac = d.HmacSign(hmacSource, keyValue);

			// This is an ordinal, case-sensitive string comparison. The received hmac must match
			// the exact text HmacSign produces, including letter case.
			if (hmac == myHmac)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Check if the HMAC of callback is valid
		/// </summary>
		///分期签约（申请/解除）支付结果回调通知
		public static Boolean VerifyCallback(String merchantId, String keyValue,
			String r0_Cmd, 
			String r1_Code,
			String rb_BusNum,
			String rb_BusName,
			String rb_BargainNum,
			String rs_BargainNumStatus,
			String rq_ReturnMsg,
			String rr_Remark1,
			String rr_Remark2,
			String hmac)
		{
			// Signs the command, code, merchant, the three business and bargain fields, the
			// status, the message and the remarks. This is the 12-argument overload.
			Digest d = new Digest();

			String hmacSource = "";
			hmacSource += r0_Cmd;
			hmacSource += r1_Code;
			hmacSource += merchantId;
			hmacSource += rb_BusNum;
			hmacSource += rb_BusName;
			hmacSource += rb_BargainNum;
			hmacSource += rs_BargainNumStatus;
			hmacSource += rq_ReturnMsg;
			hmacSource += rr_Remark1;
			hmacSource += rr_Remark2;
			String myHmac = d.HmacSign(hmacSource, keyValue);

			if (hmac == myHmac)
				return true;
			else
				return false;
		}

		
		/// <summary>
		/// Check if the HMAC of callback is valid
		/// </summary>
		///分期达成回调通知附加接口
		public static Boolean VerifyCallback(String merchantId, String keyValue,
			String rb_BusNum,
			String rb_BusName,
			String rb_BargainNum,
			String rs_BargainNumStatus,
			String r1_Code,
			String r3_ConAmt,
			String rc_Cycle,
			String rc_CycleUnit,
			String rt_StopTime,
			String debitTime,
			String rq_ReturnMsg,
			String rr_Remark1,
			String rr_Remark2,
			String hmac)
		{
			// This overload signs no command field and puts the merchant first. All overloads take
			// only strings and differ just by count (18, 12 and 16 arguments), so arguments passed
			// in the wrong order still compile and simply fail to verify.
			Digest d = new Digest();

			String hmacSource = "";
			hmacSource += merchantId;
			hmacSource += rb_BusNum;
			hmacSource += rb_BusName;
			hmacSource += rb_BargainNum;
			hmacSource += rs_BargainNumStatus;
			hmacSource += r1_Code;
			hmacSource += r3_ConAmt;
			hmacSource += rc_Cycle;
			hmacSource += rc_CycleUnit;
			hmacSource += rt_StopTime;
			hmacSource += debitTime;
			hmacSource += rq_ReturnMsg;
			hmacSource += rr_Remark1;
			hmacSource += rr_Remark2;
			String myHmac = d.HmacSign(hmacSource, keyValue);

			if (hmac == myHmac)
				return true;
			else
				return false;
		}
		/// <summary>
		/// This one endpoint serves the form action and both server-side requests in this class.
		/// </summary>
		private static String nodeAuthorizationURL = "https://www.ralvatec.com/app-merchant-proxy/controller.action";
	}
	
	/// <summary>
	/// Holds the parsed bargain-status reply in public fields with no validation. Each field is
	/// whatever GetQueryString returned for its name.
	/// </summary>
	public class YbtBargainStatusResult
	{
		public String ReturnCode;
		public String ReturnBusNum;
		public String ReturnBusName;
		public String ReturnBargainNum;
		public String ReturnBargainNumStatus;
		public String ReturnReturnMsg;
		/// <summary>
		/// The unparsed reply text, kept alongside the separate fields.
		/// </summary>
		public String ReturnAllPara;

		public YbtBargainStatusResult(
			String returnCode,
			String returnBusNum,
			String returnBusName,
			String returnBargainNum,
			String returnBargainNumStatus,
			String returnReturnMsg,
			String returnAllPara)
		{
			ReturnCode = returnCode;
			ReturnBusNum = returnBusNum;
			ReturnBusName = returnBusName;
			ReturnBargainNum = returnBargainNum;
			ReturnBargainNumStatus = returnBargainNumStatus;
			ReturnReturnMsg = returnReturnMsg;
			ReturnAllPara = returnAllPara;
		}
	}

	/// <summary>
	/// Has the same fields and constructor as YbtBargainStatusResult and is filled the same way by
	/// CancelOperation.
	/// </summary>
	public class YbtCancelOperationResult
	{
		public String ReturnCode;
		public String ReturnBusNum;
		public String ReturnBusName;
		public String ReturnBargainNum;
		public String ReturnBargainNumStatus;
		public String ReturnReturnMsg;
		public String ReturnAllPara;

		public YbtCancelOperationResult(
			String returnCode,
			String returnBusNum,
			String returnBusName,
			String returnBargainNum,
			String returnBargainNumStatus,
			String returnReturnMsg,
			String returnAllPara)
		{
			ReturnCode = returnCode;
			ReturnBusNum = returnBusNum;
			ReturnBusName = returnBusName;
			ReturnBargainNum = returnBargainNum;
			ReturnBargainNumStatus = returnBargainNumStatus;
			ReturnReturnMsg = returnReturnMsg;
			ReturnAllPara = returnAllPara;
		}
	}

}
