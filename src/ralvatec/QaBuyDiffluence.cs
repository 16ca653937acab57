/*
 * Builds signed requests for a remote payment service and checks signed callbacks from it. Each
 * public method joins a fixed command name and its string arguments, in one set order with no
 * separators, into a single string and passes it with keyValue to Digest.HmacSign. The result then
 * goes one of three ways: into an HTML form of hidden fields, into a GET URL, or into a body that
 * HttpUtils.SendRequest posts to nodeAuthorizationURL, whose reply FormatQueryString parses into a
 * result object. The two Verify methods rebuild the signature from callback fields and compare it
 * with the one received. Calls share no state beyond the static endpoint field, and each call
 * creates its own Digest and HttpUtils.
 */
using System;
using System.Text;

namespace com.ralvatec
{
	/// <summary>
	/// Every member except the constructor is static. No method here writes the one static field,
	/// so calls can run in any order and from any thread without depending on each other.
	/// </summary>
	public class QaBuyDiffluence
	{
		public QaBuyDiffluence()
		{
		}

		/// <summary>
		/// Returns an unsubmitted HTML form for the "Buy" command. Each hidden field carries one
		/// argument and the last field carries the signature over those arguments. keyValue is only
		/// used for signing and never appears in the markup. formName lets the caller's page find
		/// the form and submit it.
		/// </summary>
		public static string CreateForm (String merchantId, 
			String keyValue,
			String orderId,
			String amount,
			String cur, 
			String pid, 
			String callbackUrl, 
			String mp, 
			String frpId,
			String telNum,
			String details, 
			String orderType,
			String autoSplit,
			String formName)
		{
			// The same literal is both signed and sent as p0_Cmd. Changing it in only one place
			// makes the signature cover a different command from the one posted.
			string cmd = "Buy" ;
			Digest dg = new Digest () ;
			
			// The fields are joined in the same order as the form fields p0 to pc, and the
			// receiver must rebuild the same order. In C#, += with a null string appends nothing,
			// so a null argument signs the same as "". For example, cmd "Buy", merchantId "1001"
			// and orderId "A7" start the string as "Buy1001A7".
			String hmacString = "";
			hmacString += cmd;
			hmacString += merchantId;
			hmacString += orderId;
			hmacString += amount;
			hmacString += cur;
			hmacString += pid;
			hmacString += callbackUrl;
			hmacString += mp;
			hmacString += frpId;
			hmacString += telNum;
			hmacString += details;
			hmacString += orderType;
			hmacString += autoSplit;
			// The signature covers the raw argument values, not their HTML-encoded forms. The
			// receiver therefore checks it against the decoded values it gets from the post.
			String hmac = dg.HmacSign (hmacString, keyValue);
			
			String str = "";
			// Only formName goes through HtmlAttributeEncode here. The action comes straight from
			// nodeAuthorizationURL, and all the attribute values sit inside single quotes.
			str = str + "<form name='" + System.Web.HttpUtility.HtmlAttributeEncode (formName) + "' action='" + nodeAuthorizationURL + "' method='post'>";
			// cmd is a fixed literal, so it is inserted without encoding.
			str = str + "<input type='hidden' name='p0_Cmd' value='" + cmd + "'>";
			str = str + "<input type='hidden' name='p1_MerId' value='" + System.Web.HttpUtility.HtmlAttributeEncode (merchantId) + "'>";
			str = str + "<input type='hidden' name='p2_Order' value='" + System.Web.HttpUtility.HtmlAttributeEncode (orderId) + "'>";
			str = str + "<input type='hidden' name='p3_Amt' value='" + System.Web.HttpUtility.HtmlAttributeEncode (amount) + "'>";
			str = str + "<input type='hidden' name='p4_Cur' value='" + System.Web.HttpUtility.HtmlAttributeEncode (cur) + "'>";
			str = str + "<input type='hidden' name='p5_Pid' value='" + System.Web.HttpUtility.HtmlAttributeEncode (pid) + "'>";
			str = str + "<input type='hidden' name='p6_Url' value='" + System.Web.HttpUtility.HtmlAttributeEncode (callbackUrl) + "'>";
			str = str + "<input type='hidden' name='p7_MP' value='" + System.Web.HttpUtility.HtmlAttributeEncode (mp) + "'>";
			str = str + "<input type='hidden' name='p8_FrpId' value='" + System.Web.HttpUtility.HtmlAttributeEncode (frpId) + "'>";
			str = str + "<input type='hidden' name='p9_TelNum' value='" + System.Web.HttpUtility.HtmlAttributeEncode (telNum) + "'>";
			str = str + "<input type='hidden' name='pa_Details' value='" + System.Web.HttpUtility.HtmlAttributeEncode (details) + "'>";
			str = str + "<input type='hidden' name='pb_OrderType' value='" + System.Web.HttpUtility.HtmlAttributeEncode (orderType) + "'>";
			str = str + "<input type='hidden' name='pc_AutoSplit' value='" + System.Web.HttpUtility.HtmlAttributeEncode (autoSplit) + "'>";
			// hmac is written as returned by HmacSign, without attribute encoding.
			str = str + "<input type='hidden' name='hmac' value='" + hmac + "'>";
			// The markup has no submit control, so the caller must submit the form itself, for
			// example by script using formName.
			str += "</form>";
			return str;
		}	

		/// <summary>
		/// Same as the shorter CreateForm, but it also signs and sends srcFee and tgtFee. It places
		/// them after autoSplit in both the signed string and the form, under ph_SrcFee and
		/// ph_TgtFee.
		/// </summary>
		public static string CreateForm (String merchantId, 
			String keyValue,
			String orderId,
			String amount,
			String cur, 
			String pid, 
			String callbackUrl, 
			String mp, 
			String frpId,
			String telNum,
			String details, 
			String orderType,
			String autoSplit,
			String srcFee,
			String tgtFee,
			String formName)
		{
			string cmd = "Buy" ;
			Digest dg = new Digest () ;
			
			String hmacString = "";
			hmacString += cmd;
			hmacString += merchantId;
			hmacString += orderId;
			hmacString += amount;
			hmacString += cur;
			hmacString += pid;
			hmacString += callbackUrl;
			hmacString += mp;
			hmacString += frpId;
			hmacString += telNum;
			hmacString += details;
			hmacString += orderType;
			hmacString += autoSplit;
			// The fee values must follow autoSplit in exactly this order. Swapping them changes
			// the signature even when the form fields look the same.
			hmacString += srcFee;
			hmacString += tgtFee;
			String hmac = dg.HmacSign (hmacString, keyValue);
			
			String str = "";
			str = str + "<form name='" + System.Web.HttpUtility.HtmlAttributeEncode (formName) + "' action='" + nodeAuthorizationURL + "' method='post'>";
			str = str + "<input type='hidden' name='p0_Cmd' value='" + cmd + "'>";
			str = str + "<input type='hidden' name='p1_MerId' value='" + System.Web.HttpUtility.HtmlAttributeEncode (merchantId) + "'>";
			str = str + "<input type='hidden' name='p2_Order' value='" + System.Web.HttpUtility.HtmlAttributeEncode (orderId) + "'>";
			str = str + "<input type='hidden' name='p3_Amt' value='" + System.Web.HttpUtility.HtmlAttributeEncode (amount) + "'>";
			str = str + "<input type='hidden' name='p4_Cur' value='" + System.Web.HttpUtility.HtmlAttributeEncode (cur) + "'>";
			str = str + "<input type='hidden' name='p5_Pid' value='" + System.Web.HttpUtility.HtmlAttributeEncode (pid) + "'>";
			str = str + "<input type='hidden' name='p6_Url' value='" + System.Web.HttpUtility.HtmlAttributeEncode (callbackUrl) + "'>";
			str = str + "<input type='hidden' name='p7_MP' value='" + System.Web.HttpUtility.HtmlAttributeEncode (mp) + "'>";
			str = str + "<input type='hidden' name='p8_FrpId' value='" + System.Web.HttpUtility.HtmlAttributeEncode (frpId) + "'>";
			str = str + "<input type='hidden' name='p9_TelNum' value='" + System.Web.HttpUtility.HtmlAttributeEncode (telNum) + "'>";
			str = str + "<input type='hidden' name='pa_Details' value='" + System.Web.HttpUtility.HtmlAttributeEncode (details) + "'>";
			str = str + "<input type='hidden' name='pb_OrderType' value='" + System.Web.HttpUtility.HtmlAttributeEncode (orderType) + "'>";
			str = str + "<input type='hidden' name='pc_AutoSplit' value='" + System.Web.HttpUtility.HtmlAttributeEncode (autoSplit) + "'>";
			str = str + "<input type='hidden' name='ph_SrcFee' value='" + System.Web.HttpUtility.HtmlAttributeEncode (srcFee) + "'>";
			str = str + "<input type='hidden' name='ph_TgtFee' value='" + System.Web.HttpUtility.HtmlAttributeEncode (tgtFee) + "'>";
			str = str + "<input type='hidden' name='hmac' value='" + hmac + "'>";
			str += "</form>";
			return str;
		}	
		
		/// <summary>
		/// Builds a GET URL for the "Buy" command rather than a form. The signature is computed
		/// over the raw values. Only pid, callbackUrl, mp and details are URL-encoded. The other
		/// values are appended as given, so they must already be URL-safe, for example digits or
		/// plain ASCII codes.
		/// </summary>
		public static String CreateUrl (String merchantId, 
			String keyValue,
			String orderId,
			String amount,
			String cur, 
			String pid, 
			String callbackUrl, 
			String mp, 
			String frpId,
			String telNum,
			String details, 
			String orderType,
			String autoSplit)
		{
			string cmd = "Buy" ;
			Digest dg = new Digest () ;

			String hmacString = "";
			hmacString += cmd;
			hmacString += merchantId;
			hmacString += orderId;
			hmacString += amount;
			hmacString += cur;
			hmacString += pid;
			hmacString += callbackUrl;
			hmacString += mp;
			hmacString += frpId;
			hmacString += telNum;
			hmacString += details;
			hmacString += orderType;
			hmacString += autoSplit;
			String hmac = dg.HmacSign (hmacString, keyValue);
			
			// The query string is appended directly to nodeAuthorizationURL, which is assumed to
			// have no query part of its own. That is why the first parameter begins with '?'.
			String str = nodeAuthorizationURL;
			str = str + "?p0_Cmd=" + cmd;
			str = str + "&p1_MerId=" + merchantId;
			str = str + "&p2_Order=" + orderId;
			str = str + "&p3_Amt=" + amount;
			str = str + "&p4_Cur=" + cur;
			// HttpUtility.UrlEncode first turns the text into gb2312 bytes and then
			// percent-escapes them. A Chinese character becomes two %xx pairs, and a space becomes
			// '+'. For example, "a b/c" becomes "a+b%2fc". GetEncoding throws if the runtime has
			// no gb2312 code page available.
			str = str + "&p5_Pid=" + System.Web.HttpUtility.UrlEncode (pid, System.Text.Encoding.GetEncoding("gb2312"));
			str = str + "&p6_Url=" + System.Web.HttpUtility.UrlEncode (callbackUrl, System.Text.Encoding.GetEncoding("gb2312"));
			str = str + "&p7_MP=" + System.Web.HttpUtility.UrlEncode (mp, System.Text.Encoding.GetEncoding("gb2312"));
			// frpId, telNum, orderType and autoSplit go into the URL without encoding. A '&' or
			// '=' inside one of them would split or shift the parameters the server reads.
			str = str + "&p8_FrpId=" + frpId;
			str = str + "&p9_TelNum=" + telNum;
			str = str + "&pa_Details=" + System.Web.HttpUtility.UrlEncode (details, System.Text.Encoding.GetEncoding("gb2312"));
			str = str + "&pb_OrderType=" + orderType;
			str = str + "&pc_AutoSplit=" + autoSplit;
			str = str + "&hmac=" + hmac;
			return str;

		}
		
		/// <summary>
		/// Same as the shorter CreateUrl, plus srcFee and tgtFee. Both are signed after autoSplit
		/// and appended unencoded as ph_SrcFee and ph_TgtFee.
		/// </summary>
		public static String CreateUrl (String merchantId, 
			String keyValue,
			String orderId,
			String amount,
			String cur, 
			String pid, 
			String callbackUrl, 
			String mp, 
			String frpId,
			String telNum,
			String details, 
			String orderType,
			String autoSplit,
			String srcFee,
			String tgtFee)
		{
			string cmd = "Buy" ;
			Digest dg = new Digest () ;

			String hmacString = "";
			hmacString += cmd;
			hmacString += merchantId;
			hmacString += orderId;
			hmacString += amount;
			hmacString += cur;
			hmacString += pid;
			hmacString += callbackUrl;
			hmacString += mp;
			hmacString += frpId;
			hmacString += telNum;
			hmacString += details;
			hmacString += orderType;
			hmacString += autoSplit;
			hmacString += srcFee;
			hmacString += tgtFee;
			String hmac = dg.HmacSign (hmacString, keyValue);
			
			String str = nodeAuthorizationURL;
			str = str + "?p0_Cmd=" + cmd;
			str = str + "&p1_MerId=" + merchantId;
			str = str + "&p2_Order=" + orderId;
			str = str + "&p3_Amt=" + amount;
			str = str + "&p4_Cur=" + cur;
			str = str + "&p5_Pid=" + System.Web.HttpUtility.UrlEncode (pid, System.Text.Encoding.GetEncoding("gb2312"));
			str = str + "&p6_Url=" + System.Web.HttpUtility.UrlEncode (callbackUrl, System.Text.Encoding.GetEncoding("gb2312"));
			str = str + "&p7_MP=" + System.Web.HttpUtility.UrlEncode (mp, System.Text.Encoding.GetEncoding("gb2312"));
			str = str + "&p8_FrpId=" + frpId;
			str = str + "&p9_TelNum=" + telNum;
			str = str + "&pa_Details=" + System.Web.HttpUtility.UrlEncode (details, System.Text.Encoding.GetEncoding("gb2312"));
			str = str + "&pb_OrderType=" + orderType;
			str = str + "&pc_AutoSplit=" + autoSplit;
			str = str + "&ph_SrcFee=" + srcFee;
			str = str + "&ph_TgtFee=" + tgtFee;
			str = str + "&hmac=" + hmac;
			return str;

		}

		/// <summary>
		/// Returns true only when the hmac from a "Buy" callback equals one rebuilt from the other
		/// callback fields using the caller's keyValue. The field set and order differ from those
		/// of the request: merchantId comes before cmd, and the set includes fields that only the
		/// service supplies, such as code, trxId, bType and splitStatus.
		/// </summary>
		public static bool VerifyCallback(	String merchantId, 
			String keyValue, 
			String cmd, 
			String code, 
			String trxId, 
			String amount, 
			String cur, 
			String pId, 
			String orderId, 
			String mp, 
			String bType, 
			String details, 
		    String splitStatus,
			String hmac)
		{
			Digest dg = new Digest () ;
			
			// This order is the callback's own and is not the same as CreateForm's. For example,
			// merchantId "1001" with cmd "Buy" and code "1" starts the string as "1001Buy1".
			String hmacString = "";
			hmacString += merchantId;
			hmacString += cmd;
			hmacString += code;
			hmacString += trxId;
			hmacString += amount;
			hmacString += cur;
			hmacString += pId;
			hmacString += orderId;
			hmacString += mp;
			hmacString += bType;
			hmacString += details;
			hmacString += splitStatus;
			String newHmac = dg.HmacSign (hmacString, keyValue);
			
			// String == is an ordinal, case-sensitive comparison. An hmac that differs only in
			// letter case, or that is null, returns false.
			if (hmac == newHmac )
				return true;
			else
				return false;
		}

		/// <summary>
		/// Builds a GET URL for the "IndirectRegister" command. It signs cmd, merchantId,
		/// remoteLoginName, backUrl, isRegistered and isYBT in that order. It sends them to a fixed
		/// endpoint literal rather than nodeAuthorizationURL, under the parameter names
		/// p2_RemoteLoginName, p8_Url, pa0_Mode and pa1_Mode.
		/// </summary>
		public static String IndirectRegisterUrl(	String merchantId, 
			String keyValue,
			String remoteLoginName,
			String backUrl,
			String isRegistered,
			String isYBT)
		{
			string cmd = "IndirectRegister" ;
			Digest dg = new Digest () ;

			String hmacString = "";
			hmacString += cmd;
			hmacString += merchantId;
			hmacString += remoteLoginName;
			hmacString += backUrl;
			hmacString += isRegistered;
			hmacString += isYBT;
			String hmac = dg.HmacSign (hmacString, keyValue);
		
			// This endpoint is a literal in this method and its overload. Changing the endpoint
			// means editing each copy.
			String str = "https://www.ralvatec.com/selfservice/indirectRegister.action";
			str = str + "?p0_Cmd=" + cmd;
			str = str + "&p1_MerId=" + merchantId;
			str = str + "&p2_RemoteLoginName=" + System.Web.HttpUtility.UrlEncode (remoteLoginName, System.Text.Encoding.GetEncoding("gb2312"));
			str = str + "&p8_Url=" + System.Web.HttpUtility.UrlEncode (backUrl, System.Text.Encoding.GetEncoding("gb2312"));
			// isRegistered and isYBT are appended without encoding, so they must be URL-safe
			// values.
			str = str + "&pa0_Mode=" + isRegistered;
			str = str + "&pa1_Mode=" + isYBT;
			str = str + "&hmac=" + hmac;
			return str;
		}
		/// <summary>
		/// Same as the six-argument IndirectRegisterUrl, plus minAmount. It is signed last, after
		/// isYBT, and sent unencoded as pc_MinAmount.
		/// </summary>
		public static String IndirectRegisterUrl(	String merchantId, 
			String keyValue,
			String remoteLoginName,
			String backUrl,
			String isRegistered,
			String isYBT,
			String minAmount)
		{
			string cmd = "IndirectRegister" ;
			Digest dg = new Digest () ;

			String hmacString = "";
			hmacString += cmd;
			hmacString += merchantId;
			hmacString += remoteLoginName;
			hmacString += backUrl;
			hmacString += isRegistered;
			hmacString += isYBT;
			hmacString += minAmount;
			String hmac = dg.HmacSign (hmacString, keyValue);
		
			String str = "https://www.ralvatec.com/selfservice/indirectRegister.action";
			str = str + "?p0_Cmd=" + cmd;
			str = str + "&p1_MerId=" + merchantId;
			str = str + "&p2_RemoteLoginName=" + System.Web.HttpUtility.UrlEncode (remoteLoginName, System.Text.Encoding.GetEncoding("gb2312"));
			str = str + "&p8_Url=" + System.Web.HttpUtility.UrlEncode (backUrl, System.Text.Encoding.GetEncoding("gb2312"));
			str = str + "&pa0_Mode=" + isRegistered;
			str = str + "&pa1_Mode=" + isYBT;
			str = str + "&pc_MinAmount=" + minAmount;
			str = str + "&hmac=" + hmac;
			return str;
		}
		/// <summary>
		/// Form version of IndirectRegisterUrl. Its action is a separate literal from both
		/// nodeAuthorizationURL and the URL methods' literal, so each endpoint string is edited on
		/// its own. Every value except cmd and hmac is attribute-encoded, and the signature still
		/// covers the raw values.
		/// </summary>
		public static String IndirectRegisterForm(	String merchantId, 
			String keyValue,
			String remoteLoginName,
			String backUrl,
			String isRegistered,
			String isYBT,
			String formName)
		{
			string cmd = "IndirectRegister" ;
			Digest dg = new Digest () ;

			String hmacString = "";
			hmacString += cmd;
			hmacString += merchantId;
			hmacString += remoteLoginName;
			hmacString += backUrl;
			hmacString += isRegistered;
			hmacString += isYBT;
			String hmac = dg.HmacSign (hmacString, keyValue);

			String str = "";
			str = str + "<form name='" + System.Web.HttpUtility.HtmlAttributeEncode (formName) + "' action='http://qa.ralvatec.com/selfservice/indirectRegister.action' method='post'>";
			str = str + "<input type='hidden' name='p0_Cmd' value='" + cmd + "'>";
			str = str + "<input type='hidden' name='p1_MerId' value='" + System.Web.HttpUtility.HtmlAttributeEncode (merchantId) + "'>";
			str = str + "<input type='hidden' name='p2_RemoteLoginName' value='" + System.Web.HttpUtility.HtmlAttributeEncode (remoteLoginName) + "'>";
			str = str + "<input type='hidden' name='p8_Url' value='" + System.Web.HttpUtility.HtmlAttributeEncode (backUrl) + "'>";
			str = str + "<input type='hidden' name='pa0_Mode' value='" + System.Web.HttpUtility.HtmlAttributeEncode (isRegistered) + "'>";
			str = str + "<input type='hidden' name='pa1_Mode' value='" + System.Web.HttpUtility.HtmlAttributeEncode (isYBT) + "'>";
			str = str + "<input type='hidden' name='hmac' value='" + hmac + "'>";
			str += "</form>";

			return str;
		}
		/// <summary>
		/// Form version of the minAmount overload. minAmount is signed after isYBT and posted as
		/// pc_MinAmount.
		/// </summary>
		public static String IndirectRegisterForm(	String merchantId, 
			String keyValue,
			String remoteLoginName,
			String backUrl,
			String isRegistered,
			String isYBT,
			String minAmount,
			String formName)
		{
			string cmd = "IndirectRegister" ;
			Digest dg = new Digest () ;

			String hmacString = "";
			hmacString += cmd;
			hmacString += merchantId;
			hmacString += remoteLoginName;
			hmacString += backUrl;
			hmacString += isRegistered;
			hmacString += isYBT;
			hmacString += minAmount;
			String hmac = dg.HmacSign (hmacString, keyValue);

			String str = "";
			str = str + "<form name='" + System.Web.HttpUtility.HtmlAttributeEncode (formName) + "' action='http://qa.ralvatec.com/selfservice/indirectRegister.action' method='post'>";
			str = str + "<input type='hidden' name='p0_Cmd' value='" + cmd + "'>";
			str = str + "<input type='hidden' name='p1_MerId' value='" + System.Web.HttpUtility.HtmlAttributeEncode (merchantId) + "'>";
			str = str + "<input type='hidden' name='p2_RemoteLoginName' value='" + System.Web.HttpUtility.HtmlAttributeEncode (remoteLoginName) + "'>";
			str = str + "<input type='hidden' name='p8_Url' value='" + System.Web.HttpUtility.HtmlAttributeEncode (backUrl) + "'>";
			str = str + "<input type='hidden' name='pa0_Mode' value='" + System.Web.HttpUtility.HtmlAttributeEncode (isRegistered) + "'>";
			str = str + "<input type='hidden' name='pa1_Mode' value='" + System.Web.HttpUtility.HtmlAttributeEncode (isYBT) + "'>";
			str = str + "<input type='hidden' name='pc_MinAmount' value='" + System.Web.HttpUtility.HtmlAttributeEncode (minAmount) + "'>";
			str = str + "<input type='hidden' name='hmac' value='" + hmac + "'>";
			str += "</form>";

			return str;
		}
		/// <summary>
		/// Checks an "IndirectRegister" callback. The rebuilt string is merchantId, cmd, code,
		/// agentUserName and agentCustomerNumber, with merchantId first as in VerifyCallback. The
		/// result is true only on an exact ordinal match with hmac.
		/// </summary>
		public static bool VerifyCallbackIndirectRegister(	String merchantId, 
			String keyValue, 
			String cmd, 
			String code, 
			String agentUserName, 
			String agentCustomerNumber, 
			String hmac)
		{
			Digest dg = new Digest () ;
			
			String hmacString = "";
			hmacString += merchantId;
			hmacString += cmd;
			hmacString += code;
			hmacString += agentUserName;
			hmacString += agentCustomerNumber;
			String newHmac = dg.HmacSign (hmacString, keyValue);
			
			// A null or differently cased hmac fails this comparison.
			if (hmac == newHmac )
				return true;
			else
				return false;
		}

		/// <summary>
		/// Builds a GET URL for "IndirectLoad" to a fixed endpoint literal. Only targetId is gb2312
		/// URL-encoded. orderId, amount and frpId are appended as given, and frpId is sent as
		/// pd_FrpId, not the p8_FrpId used by the Buy methods.
		/// </summary>
		public static String IndirectLoadUrl(	String merchantId, 
			String keyValue,
			String orderId,
			String amount,
			String frpId,
			String targetId)
		{
			string cmd = "IndirectLoad" ;
			Digest dg = new Digest () ;

			String hmacString = "";
			hmacString += cmd;
			hmacString += merchantId;
			hmacString += orderId;
			hmacString += amount;
			hmacString += frpId;
			hmacString += targetId;
			// The signing order is cmd, merchantId, orderId, amount, frpId, targetId. The form
			// variant below signs the same order, so both produce the same hmac for the same
			// arguments and keyValue.
			String hmac = dg.HmacSign (hmacString, keyValue);
		
			String str = "https://www.ralvatec.com/app-merchant-proxy/controller.action";
			str = str + "?p0_Cmd=" + cmd;
			str = str + "&p1_MerId=" + merchantId;
			str = str + "&p2_Order=" + orderId;
			str = str + "&p3_Amt=" + amount;
			str = str + "&pd_FrpId=" + frpId;
			str = str + "&pe_TargetId=" + System.Web.HttpUtility.UrlEncode (targetId, System.Text.Encoding.GetEncoding("gb2312"));
			str = str + "&hmac=" + hmac;
			return str;
		}
		/// <summary>
		/// Form version of IndirectLoadUrl, posting to the same endpoint literal. All the argument
		/// fields are attribute-encoded, while the signature covers their raw values.
		/// </summary>
		public static String IndirectLoadFrom(	String merchantId, 
			String keyValue,
			String orderId,
			String amount,
			String frpId,
			String targetId,
			String formName)
		{
			string cmd = "IndirectLoad" ;
			Digest dg = new Digest () ;

			String hmacString = "";
			hmacString += cmd;
			hmacString += merchantId;
			hmacString += orderId;
			hmacString += amount;
			hmacString += frpId;
			hmacString += targetId;
			String hmac = dg.HmacSign (hmacString, keyValue);
		
			String str = "";
			str = str + "<form name='" + System.Web.HttpUtility.HtmlAttributeEncode (formName) + "' action='https://www.ralvatec.com/app-merchant-proxy/controller.action' method='post'>";
			str = str + "<input type='hidden' name='p0_Cmd' value='" + cmd + "'>";
			str = str + "<input type='hidden' name='p1_MerId' value='" + System.Web.HttpUtility.HtmlAttributeEncode (merchantId) + "'>";
			str = str + "<input type='hidden' name='p2_Order' value='" + System.Web.HttpUtility.HtmlAttributeEncode (orderId) + "'>";
			str = str + "<input type='hidden' name='p3_Amt' value='" + System.Web.HttpUtility.HtmlAttributeEncode (amount) + "'>";
			str = str + "<input type='hidden' name='pd_FrpId' value='" + System.Web.HttpUtility.HtmlAttributeEncode (frpId) + "'>";
			str = str + "<input type='hidden' name='pe_TargetId' value='" + System.Web.HttpUtility.HtmlAttributeEncode (targetId) + "'>";
			str = str + "<input type='hidden' name='hmac' value='" + hmac + "'>";
			str += "</form>";
			return str;
		}
		
		/// <summary>
		/// Registers a merchant by posting the request server to server instead of returning
		/// markup. It signs nine fields, posts the body with HttpUtils.SendRequest to
		/// nodeAuthorizationURL, and reads r1_Code, r2_MerId and errorMsg from the reply. The
		/// returned object also holds submitStrings, the exact body that was sent.
		/// </summary>
		public static BuyDiffluenceRegistMerchantResult CreateRegistMerchant(String merchantId, 
            String keyValue,
            String loginName, 
            String password, 
            String realName, 
            String briefName, 
            String email, 
            String telphone, 
            String mobilePhone)
        {
            String cmd = "RegistMerchant";
            String hmacString = "";
            String hmac = "";
            String submitStrings = "";
            
            Digest dg = new Digest();
            HttpUtils httpUtils = new HttpUtils();
            
            // The signed order matches the p0 to p8 parameter order. Null arguments add nothing to
            // the signed string.
            hmacString += cmd;
            hmacString += merchantId;
            hmacString += loginName;
            hmacString += password;
            hmacString += realName;
            hmacString += briefName;
            hmacString += email;
            hmacString += telphone;
            hmacString += mobilePhone;
    
            hmac = dg.HmacSign(hmacString, keyValue);
            
            // The body has no leading '?', because SendRequest receives the endpoint and the
            // parameters separately.
            submitStrings =	"p0_Cmd=" + cmd;
            submitStrings += "&p1_MerId=" + merchantId; 
            submitStrings += "&p2_LoginName=" + System.Web.HttpUtility.UrlEncode (loginName, System.Text.Encoding.GetEncoding("gb2312"));
            submitStrings += "&p3_Password=" + System.Web.HttpUtility.UrlEncode (password, System.Text.Encoding.GetEncoding("gb2312"));
            submitStrings += "&p4_RealName=" + System.Web.HttpUtility.UrlEncode (realName, System.Text.Encoding.GetEncoding("gb2312"));
            submitStrings += "&p5_BriefName=" + System.Web.HttpUtility.UrlEncode (briefName, System.Text.Encoding.GetEncoding("gb2312"));
            submitStrings += "&p6_Email=" + System.Web.HttpUtility.UrlEncode (email, System.Text.Encoding.GetEncoding("gb2312")); 
            // telphone and mobilePhone are sent without encoding, so they must contain only
            // URL-safe characters.
            submitStrings += "&p7_Telphone=" + telphone; 
            submitStrings += "&p8_MobilePhone=" + mobilePhone;
            submitStrings += "&hmac=" + hmac;
        
            // The reply is treated as text that FormatQueryString.GetQueryString searches by key
            // name. Each key must match the service's spelling exactly.
            String res = httpUtils.SendRequest(nodeAuthorizationURL, submitStrings);
            String r1_Code = FormatQueryString.GetQueryString("r1_Code", res);
            String r2_MerId = FormatQueryString.GetQueryString("r2_MerId", res);
            String errorMsg = FormatQueryString.GetQueryString("errorMsg", res);
            
            // The constructor takes the parsed reply values first and the sent body last.
            BuyDiffluenceRegistMerchantResult result = new BuyDiffluenceRegistMerchantResult(r1_Code, 
                            												r2_MerId, 
                            												errorMsg,
                            												submitStrings);
            return result;
        }
		
		/// <summary>
		/// Adds question and answer to the nine-field registration. They are signed after
		/// mobilePhone and sent gb2312-encoded as p9_Question and pa_Answer. The reply is parsed
		/// the same way.
		/// </summary>
		public static BuyDiffluenceRegistMerchantResult CreateRegistMerchant(String merchantId, 
            String keyValue,
            String loginName, 
            String password, 
            String realName, 
            String briefName, 
            String email, 
            String telphone, 
            String mobilePhone,
            String question,
            String answer)
        {
            String cmd = "RegistMerchant";
            String hmacString = "";
            String hmac = "";
            String submitStrings = "";
            
            Digest dg = new Digest();
            HttpUtils httpUtils = new HttpUtils();
            
            hmacString += cmd;
            hmacString += merchantId;
            hmacString += loginName;
            hmacString += password;
            hmacString += realName;
            hmacString += briefName;
            hmacString += email;
            hmacString += telphone;
            hmacString += mobilePhone;
    		// question must come before answer here. This matches their p9/pa order in the body.
    		hmacString += question;
			hmacString += answer;
			
            hmac = dg.HmacSign(hmacString, keyValue);
            
            submitStrings =	"p0_Cmd=" + cmd;
            submitStrings += "&p1_MerId=" + merchantId; 
            submitStrings += "&p2_LoginName=" + System.Web.HttpUtility.UrlEncode (loginName, System.Text.Encoding.GetEncoding("gb2312"));
            submitStrings += "&p3_Password=" + System.Web.HttpUtility.UrlEncode (password, System.Text.Encoding.GetEncoding("gb2312"));
            submitStrings += "&p4_RealName=" + System.Web.HttpUtility.UrlEncode (realName, System.Text.Encoding.GetEncoding("gb2312"));
            submitStrings += "&p5_BriefName=" + System.Web.HttpUtility.UrlEncode (briefName, System.Text.Encoding.GetEncoding("gb2312"));
            submitStrings += "&p6_Email=" + System.Web.HttpUtility.UrlEncode (email, System.Text.Encoding.GetEncoding("gb2312")); 
            submitStrings += "&p7_Telphone=" + telphone;
            submitStrings += "&p8_MobilePhone=" + mobilePhone;
			submitStrings += "&p9_Question=" + System.Web.HttpUtility.UrlEncode (question, System.Text.Encoding.GetEncoding("gb2312"));
			submitStrings += "&pa_Answer=" + System.Web.HttpUtility.UrlEncode (answer, System.Text.Encoding.GetEncoding("gb2312"));
            submitStrings += "&hmac=" + hmac;
        
            String res = httpUtils.SendRequest(nodeAuthorizationURL, submitStrings);
            String r1_Code = FormatQueryString.GetQueryString("r1_Code", res);
            String r2_MerId = FormatQueryString.GetQueryString("r2_MerId", res);
            String errorMsg = FormatQueryString.GetQueryString("errorMsg", res);
            
            BuyDiffluenceRegistMerchantResult result = new BuyDiffluenceRegistMerchantResult(r1_Code, 
                            												r2_MerId, 
                            												errorMsg,
                            												submitStrings);
            return result;
        }
        
		/// <summary>
		/// Extends the question/answer registration with secret and minAmount. Both are signed
		/// last, in that order, and sent without encoding as pb_Secret and pc_MinAmount.
		/// </summary>
		public static BuyDiffluenceRegistMerchantResult CreateRegistMerchant(String merchantId, 
            String keyValue,
            String loginName, 
            String password, 
            String realName, 
            String briefName, 
            String email, 
            String telphone, 
            String mobilePhone,
            String question,
            String answer,
            String secret,
            String minAmount)
        {
            String cmd = "RegistMerchant";
            String hmacString = "";
            String hmac = "";
            String submitStrings = "";
            
            Digest dg = new Digest();
            HttpUtils httpUtils = new HttpUtils();
            
            hmacString += cmd;
            hmacString += merchantId;
            hmacString += loginName;
            hmacString += password;
            hmacString += realName;
            hmacString += briefName;
            hmacString += email;
            hmacString += telphone;
            hmacString += mobilePhone;
    		hmacString += question;
			hmacString += answer;
    		hmacString += secret;
			hmacString += minAmount;
			
            hmac = dg.HmacSign(hmacString, keyValue);
            
            submitStrings =	"p0_Cmd=" + cmd;
            submitStrings += "&p1_MerId=" + merchantId; 
            submitStrings += "&p2_LoginName=" + System.Web.HttpUtility.UrlEncode (loginName, System.Text.Encoding.GetEncoding("gb2312"));
            submitStrings += "&p3_Password=" + System.Web.HttpUtility.UrlEncode (password, System.Text.Encoding.GetEncoding("gb2312"));
            submitStrings += "&p4_RealName=" + System.Web.HttpUtility.UrlEncode (realName, System.Text.Encoding.GetEncoding("gb2312"));
            submitStrings += "&p5_BriefName=" + System.Web.HttpUtility.UrlEncode (briefName, System.Text.Encoding.GetEncoding("gb2312"));
            submitStrings += "&p6_Email=" + System.Web.HttpUtility.UrlEncode (email, System.Text.Encoding.GetEncoding("gb2312")); 
            submitStrings += "&p7_Telphone=" + telphone;
            submitStrings += "&p8_MobilePhone=" + mobilePhone;
			submitStrings += "&p9_Question=" + System.Web.HttpUtility.UrlEncode (question, System.Text.Encoding.GetEncoding("gb2312"));
			submitStrings += "&pa_Answer=" + System.Web.HttpUtility.UrlEncode (answer, System.Text.Encoding.GetEncoding("gb2312"));
			// secret goes into the body as given, so any '&', '=' or '+' in it would change what
			// the server parses.
			submitStrings += "&pb_Secret=" + secret;
			submitStrings += "&pc_MinAmount=" + minAmount;
            submitStrings += "&hmac=" + hmac;
        
            String res = httpUtils.SendRequest(nodeAuthorizationURL, submitStrings);
            String r1_Code = FormatQueryString.GetQueryString("r1_Code", res);
            String r2_MerId = FormatQueryString.GetQueryString("r2_MerId", res);
            String errorMsg = FormatQueryString.GetQueryString("errorMsg", res);
            
            BuyDiffluenceRegistMerchantResult result = new BuyDiffluenceRegistMerchantResult(r1_Code, 
                            												r2_MerId, 
                            												errorMsg,
                            												submitStrings);
            return result;
        }
        
        /// <summary>
        /// Despite its name, this method sends the "SetMinAmount" command for one loginName. It
        /// signs cmd, merchantId, loginName and minAmount, posts them to nodeAuthorizationURL, and
        /// returns r0_Cmd, r1_Code and errorMsg from the reply together with the sent body.
        /// </summary>
        public static BuyDiffluenceSetMinAmountResult SetDeposit(String merchantId, 
			String keyValue,
			String loginName,
			String minAmount)
		{
			String cmd = "SetMinAmount";
			String hmacString = "";
			String hmac = "";
			String submitStrings = "";
            
			Digest dg = new Digest();
			HttpUtils httpUtils = new HttpUtils();
            
			hmacString += cmd;
			hmacString += merchantId;
			hmacString += loginName;
            hmacString += minAmount;

			hmac = dg.HmacSign(hmacString, keyValue);
            
			submitStrings =	"p0_Cmd=" + cmd;
			submitStrings += "&p1_MerId=" + merchantId; 
			submitStrings += "&p2_LoginName=" + System.Web.HttpUtility.UrlEncode (loginName, System.Text.Encoding.GetEncoding("gb2312"));
            // minAmount is not encoded, so it must be a plain value such as "100.00".
            submitStrings += "&pc_MinAmount=" + minAmount; 
			submitStrings += "&hmac=" + hmac;
        
			String res = httpUtils.SendRequest(nodeAuthorizationURL, submitStrings);
			String r0_Cmd = FormatQueryString.GetQueryString("r0_Cmd", res);
			String r1_Code = FormatQueryString.GetQueryString("r1_Code", res); 
			String errorMsg = FormatQueryString.GetQueryString("errorMsg", res);
			
			BuyDiffluenceSetMinAmountResult result = new BuyDiffluenceSetMinAmountResult(r0_Cmd, 
																							r1_Code, 
																							errorMsg,
																							submitStrings);
			return result;
		}


		/// <summary>
		/// Sends "QueryBalance" for one targetId and returns the r1_Code, r2_Blance and r3_Frozen
		/// reply values. The signature covers cmd, merchantId and the raw targetId, while the body
		/// carries targetId gb2312-encoded as p2_TargetId.
		/// </summary>
		public static BuyDiffluenceQueryBalanceResult QueryBalance(String merchantId, 
			String keyValue,
			String targetId)
		{
			String cmd = "QueryBalance";
			String hmacString = "";
			String hmac = "";
			String submitStrings = "";
            
			Digest dg = new Digest();
			HttpUtils httpUtils = new HttpUtils();
            
			hmacString += cmd;
			hmacString += merchantId;
            hmacString += targetId;

			hmac = dg.HmacSign(hmacString, keyValue);
            
			submitStrings =	"p0_Cmd=" + cmd;
			submitStrings += "&p1_MerId=" + merchantId; 
            submitStrings += "&p2_TargetId=" + System.Web.HttpUtility.UrlEncode (targetId, System.Text.Encoding.GetEncoding("gb2312"));
			submitStrings += "&hmac=" + hmac;
        
			String res = httpUtils.SendRequest(nodeAuthorizationURL, submitStrings);
			String r1_Code = FormatQueryString.GetQueryString("r1_Code", res);
			// The key is looked up exactly as spelled, "r2_Blance". Correcting the spelling here
			// alone would stop it matching the reply.
			String r2_Blance = FormatQueryString.GetQueryString("r2_Blance", res); 
			String r3_Frozen = FormatQueryString.GetQueryString("r3_Frozen", res); 
			
			BuyDiffluenceQueryBalanceResult result = new BuyDiffluenceQueryBalanceResult(r1_Code, 
																							r2_Blance, 
																							r3_Frozen,
																							submitStrings);
			return result;
		}


		/// <summary>
		/// Sends "PaymentConfirm" for one trxId, signed over cmd, merchantId and trxId. It returns
		/// only r1_Code along with the sent body.
		/// </summary>
		public static BuyDiffluencePaymentConfirmResult PaymentConfirm(String merchantId, 
			String keyValue,
			String trxId)
		{
			String cmd = "PaymentConfirm";
			String hmacString = "";
			String hmac = "";
			String submitStrings = "";
            
			Digest dg = new Digest();
			HttpUtils httpUtils = new HttpUtils();
            
			hmacString += cmd;
			hmacString += merchantId;
            hmacString += trxId;

			hmac = dg.HmacSign(hmacString, keyValue);
            
			submitStrings =	"p0_Cmd=" + cmd;
			submitStrings += "&p1_MerId=" + merchantId; 
            // trxId is appended without encoding.
            submitStrings += "&p2_TrxId=" + trxId;
			submitStrings += "&hmac=" + hmac;
        
			String res = httpUtils.SendRequest(nodeAuthorizationURL, submitStrings);
			String r1_Code = FormatQueryString.GetQueryString("r1_Code", res);
			
			BuyDiffluencePaymentConfirmResult result = new BuyDiffluencePaymentConfirmResult(r1_Code, 
																							 submitStrings);
			return result;		
		}

		/// <summary>
		/// Sends "Refund" for trxId with a description, details and amount. The signature covers
		/// all four in argument order after cmd and merchantId. desc and details are gb2312-encoded
		/// in the body, while trxId and amount are not. It returns r1_Code and errorMsg.
		/// </summary>
		public static BuyDiffluenceRefundResult Refund(String merchantId, 
			String keyValue,
			String trxId,
			String desc,
			String details,
			String amount)
		{
			String cmd = "Refund";
			String hmacString = "";
			String hmac = "";
			String submitStrings = "";
            
			Digest dg = new Digest();
			HttpUtils httpUtils = new HttpUtils();
            
			hmacString += cmd;
			hmacString += merchantId;
            hmacString += trxId;
			hmacString += desc;
            hmacString += details;
			hmacString += amount;

			hmac = dg.HmacSign(hmacString, keyValue);
      
			// submitStrings starts as "", so += here gives the same result as the = used in the
			// other posting methods.
			submitStrings += "p0_Cmd=" + cmd;
			submitStrings += "&p1_MerId=" + merchantId; 
            submitStrings += "&p2_TrxId=" + trxId;
			submitStrings += "&p3_Desc=" + System.Web.HttpUtility.UrlEncode (desc, System.Text.Encoding.GetEncoding("gb2312"));
            submitStrings += "&p4_Details=" + System.Web.HttpUtility.UrlEncode (details, System.Text.Encoding.GetEncoding("gb2312"));
			submitStrings += "&p5_Amt=" + amount; 
			submitStrings += "&hmac=" + hmac;
			
			String res = httpUtils.SendRequest(nodeAuthorizationURL, submitStrings);
			String r1_Code = FormatQueryString.GetQueryString("r1_Code", res);
			String errorMsg = FormatQueryString.GetQueryString("errorMsg", res);
			
			BuyDiffluenceRefundResult result = new BuyDiffluenceRefundResult(r1_Code, 
																			   errorMsg,
																			   submitStrings);
			return result;		
		}

		/// <summary>
		/// Identical to Refund except that the command literal is "RefundExt". It is signed and
		/// sent the same way and returns the same result type.
		/// </summary>
		public static BuyDiffluenceRefundResult RefundExt(String merchantId, 
			String keyValue,
			String trxId,
			String desc,
			String details,
			String amount)
		{
			String cmd = "RefundExt";
			String hmacString = "";
			String hmac = "";
			String submitStrings = "";
            
			Digest dg = new Digest();
			HttpUtils httpUtils = new HttpUtils();
            
			hmacString += cmd;
			hmacString += merchantId;
            hmacString += trxId;
			hmacString += desc;
            hmacString += details;
			hmacString += amount;

			hmac = dg.HmacSign(hmacString, keyValue);
      
			submitStrings += "p0_Cmd=" + cmd;
			submitStrings += "&p1_MerId=" + merchantId; 
            submitStrings += "&p2_TrxId=" + trxId;
			submitStrings += "&p3_Desc=" + System.Web.HttpUtility.UrlEncode (desc, System.Text.Encoding.GetEncoding("gb2312"));
            submitStrings += "&p4_Details=" + System.Web.HttpUtility.UrlEncode (details, System.Text.Encoding.GetEncoding("gb2312"));
			submitStrings += "&p5_Amt=" + amount; 
			submitStrings += "&hmac=" + hmac;
			
			String res = httpUtils.SendRequest(nodeAuthorizationURL, submitStrings);
			String r1_Code = FormatQueryString.GetQueryString("r1_Code", res);
			String errorMsg = FormatQueryString.GetQueryString("errorMsg", res);
			
			BuyDiffluenceRefundResult result = new BuyDiffluenceRefundResult(r1_Code, 
																			   errorMsg,
																			   submitStrings);
			return result;		
		}


		/// <summary>
		/// Sends "QueryOrder" signed over cmd, merchantId, orderId and trxId in that order. It
		/// posts both identifiers and parses ten reply fields into the result, with the sent body
		/// last.
		/// </summary>
		public static BuyDiffluenceQueryOrderResult QueryOrder(String merchantId, 
			String keyValue,
			String orderId,
			String trxId)
		{
			String cmd = "QueryOrder";
			String hmacString = "";
			String hmac = "";
			String submitStrings = "";

			Digest dg = new Digest();
			HttpUtils httpUtils = new HttpUtils();

			hmacString += cmd;
			hmacString += merchantId;
			hmacString += orderId;
			hmacString += trxId;
    
			hmac = dg.HmacSign(hmacString, keyValue);
			
			submitStrings += "p0_Cmd=" + cmd;
			submitStrings += "&p1_MerId=" + merchantId;
			submitStrings += "&p2_Order=" + orderId;
			// trxId is sent under the name "p2_TrxId", which shares the p2 prefix with p2_Order.
			// The service reads it by this exact name.
			submitStrings += "&p2_TrxId=" + trxId;
			submitStrings += "&hmac=" + hmac;
        
			String res = httpUtils.SendRequest(nodeAuthorizationURL, submitStrings);
			// Each value is read by its own key from the same reply text. Key order does not
			// matter, but the spelling must match exactly, as with "r9_refCount" and
			// "ra_refAmount".
			String r1_Code = FormatQueryString.GetQueryString("r1_Code", res);
			String r2_TrxId = FormatQueryString.GetQueryString("r2_TrxId", res);
			String r3_Amt = FormatQueryString.GetQueryString("r3_Amt", res);
			String r4_Cur = FormatQueryString.GetQueryString("r4_Cur", res);
			String r5_Pid = FormatQueryString.GetQueryString("r5_Pid", res);
			String r6_Order = FormatQueryString.GetQueryString("r6_Order", res);
			String r7_Details = FormatQueryString.GetQueryString("r7_Details", res);
			String r8_MP = FormatQueryString.GetQueryString("r8_MP", res);
			String r9_refCount = FormatQueryString.GetQueryString("r9_refCount", res);
			String ra_refAmount = FormatQueryString.GetQueryString("ra_refAmount", res);

			BuyDiffluenceQueryOrderResult result = new BuyDiffluenceQueryOrderResult(r1_Code, 
				r2_TrxId, 
				r3_Amt,
				r4_Cur,
				r5_Pid,
				r6_Order,
				r7_Details,
				r8_MP,
				r9_refCount,
				ra_refAmount,
				submitStrings);
			return result;
		}
		
		/// <summary>
		/// Shared endpoint for the Buy form and URL methods and for every method that posts through
		/// HttpUtils. The IndirectRegister and IndirectLoad methods use their own literals instead.
		/// Being a static initializer, it is set before any of these methods read it.
		/// </summary>
		private static String nodeAuthorizationURL = "http://qa.ralvatec.com/app-airsupport/AirSupportService.action" ; 
	}

    /// <summary>
    /// A plain holder for seven order-query values. The constructor copies its arguments into the
    /// public fields of the same order one for one, with no checks, so nulls are stored as given.
    /// </summary>
    public class QueryOrdResult
    {
        public String ReturnCode;			//交易返回码
        public String ReturnTrxId;			//交易流水号
        public String ReturnAmt;			//订单支付金额
        public String ReturnPid;			//商家扩展信息
        public String ReturnOrder;			//商户订单号
        public String ReturnStatus;			//订单支付状态
        public String ReturnAllPara;		//返回字符串

        /// <summary>
        /// The argument order must line up with the field order, because every argument is a string
        /// and a swapped pair still compiles.
        /// </summary>
        public QueryOrdResult(String returnCode,
                                String returnTrxId,
                                String returnAmt,
                                String returnPid,
                                String returnOrder,
                                String returnStatus,
                                String returnAllPara)
        {
            ReturnCode = returnCode;			
            ReturnTrxId = returnTrxId;		
            ReturnAmt = returnAmt;		
            ReturnPid = returnPid;		
            ReturnOrder = returnOrder;	
            ReturnStatus = returnStatus;			
            ReturnAllPara = returnAllPara;
        }
    }

    /// <summary>
    /// A plain holder pairing a return code with the full returned string. The constructor stores
    /// both as given.
    /// </summary>
    public class RefundResult
    {
        public String ReturnCode;			//交易返回码
        public String ReturnAllPara;		//返回字符串

        public RefundResult(String returnCode,
                                String returnAllPara)
        {
            ReturnCode = returnCode;			
            ReturnAllPara = returnAllPara;
        }
    }
}
