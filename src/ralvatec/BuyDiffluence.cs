/*
 * Builds signed requests for a payment service's Buy, register, load and account commands, either
 * as HTML or URLs for a browser to carry, or as direct server calls whose replies are read back
 * into result objects. Every builder follows one path: join a fixed command name and its fields in
 * a fixed order with no separator, sign that string with the merchant key through Digest.HmacSign,
 * then emit the same fields plus the signature as hidden inputs, a query string or a request body.
 * The two Verify methods recompute the signature over callback fields and compare it with the one
 * received. Nothing is kept between calls except the endpoint constant, so the methods need no
 * particular calling order.
 */
namespace com.ralvatec
{
	using System.Web;
	using System.Text;

	
	/// <summary>
	/// Summary description for BuyDiffluence.
	/// </summary>
	public class BuyDiffluence:FormatQueryString
	{
		/// <summary>
		/// Endpoint shared by the Buy form and URL builders and by every direct call except
		/// SvaTransfer; the register and load builders and SvaTransfer write their own addresses
		/// inline.
		/// </summary>
		private static string nodeAuthorizationURL = "https://www.ralvatec.com/app-airsupport/AirSupportService.action";
		/// <summary>
		/// Sets nothing; every member declared in this class is static, so callers use the methods
		/// without an instance.
		/// </summary>
		public BuyDiffluence()
		{
			
		}

		/// <功 能:城市分销B2C交易请求表单(不带请求平台费用)
		public static string CreateForm(string merchantId,string keyValue,string orderId,string amount,string cur,string pid,string callbackUrl,string mp,
											string frpId,string telNum,string details,string orderType,string autoSplit,string formName)
		{			
			// The command is signed first and sent as p0_Cmd, and needRsp is signed last and sent
			// as pr_NeedResponse, so both literals must stay identical in the signed string and in
			// the output.
			string cmd="Buy";
			string needRsp="1";

			Digest digestor=new Digest();
			string hmacString="";
			// Fields are joined with no separator in exactly the order the receiver rebuilds them;
			// reordering any one changes the signature. Example: cmd "Buy", merchantId "100",
			// orderId "A7", amount "9.50" start the string as "Buy100A79.50", and needRsp adds "1"
			// at the end. A null argument concatenates as an empty string, so it adds nothing.
			hmacString=hmacString+cmd
				+merchantId
				+orderId
				+amount
				+cur
				+pid
				+callbackUrl
				+mp
				+frpId
				+telNum
				+details
				+orderType
				+autoSplit
				+needRsp;
			// The signature covers the raw argument values; the HTML encoding applied below
			// affects only the markup and never what was signed.
			string hmac=digestor.HmacSign(hmacString,keyValue);


			string formString="";
			// formName is the handle the page uses to find and submit this form, so it is
			// attribute-encoded like the field values.
			formString=formString+"<form name='"+HttpUtility.HtmlAttributeEncode(formName)+"' action='"+BuyDiffluence.nodeAuthorizationURL+"' method='post'>";

			// cmd is a literal with no characters that need escaping, so it is written without
			// encoding.
			formString=formString+"<input type='hidden' name='p0_Cmd' value='"+cmd+"'>";
			formString=formString+"<input type='hidden' name='p1_MerId' value='"+HttpUtility.HtmlAttributeEncode(merchantId)+"'>";
			formString=formString+"<input type='hidden' name='p2_Order' value='"+HttpUtility.HtmlAttributeEncode(orderId)+"'>";
			formString=formString+"<input type='hidden' name='p3_Amt' value='"+HttpUtility.HtmlAttributeEncode(amount)+"'>";
			formString=formString+"<input type='hidden' name='p4_Cur' value='"+HttpUtility.HtmlAttributeEncode(cur)+"'>";
			formString=formString+"<input type='hidden' name='p5_Pid' value='"+HttpUtility.HtmlAttributeEncode(pid)+"'>";
			formString=formString+"<input type='hidden' name='p6_Url' value='"+HttpUtility.HtmlAttributeEncode(callbackUrl)+"'>";
			
			formString=formString+"<input type='hidden' name='p7_MP' value='"+HttpUtility.HtmlAttributeEncode(mp)+"'>";
			formString=formString+"<input type='hidden' name='p8_FrpId' value='"+HttpUtility.HtmlAttributeEncode(frpId)+"'>";
			formString=formString+"<input type='hidden' name='p9_TelNum' value='"+HttpUtility.HtmlAttributeEncode(telNum)+"'>";
			formString=formString+"<input type='hidden' name='pa_Details' value='"+HttpUtility.HtmlAttributeEncode(details)+"'>";
			formString=formString+"<input type='hidden' name='pb_OrderType' value='"+HttpUtility.HtmlAttributeEncode(orderType)+"'>";
			formString=formString+"<input type='hidden' name='pc_AutoSplit' value='"+HttpUtility.HtmlAttributeEncode(autoSplit)+"'>";
			
			formString=formString+"<input type='hidden' name='pr_NeedResponse' value='"+needRsp+"'>";
			// The signature is written last, but input order within a posted form does not matter;
			// what matters is that each value equals the one fed into the signature.
			formString=formString+"<input type='hidden' name='hmac' value='"+hmac+"'>";
			formString=formString+"</form>";

			// The markup has no submit control, so nothing is sent until the page submits the
			// form, for example by looking it up by formName.
			return formString;
		}
		
		/// <功 能:城市分销B2C交易请求表单(带请求平台费用)
		public static string CreateForm(string merchantId,string keyValue,string orderId,string amount,string cur,string pid,string callbackUrl,string mp,
			string frpId,string telNum,string details,string orderType,string autoSplit,
			string srcFee,string tgtFee,string formName)
		{			
			string cmd="Buy";
			string needRsp="1";

			Digest digestor=new Digest();
			string hmacString="";
			// Same order as the form without fees, except that srcFee and tgtFee are inserted
			// between autoSplit and needRsp; passing both as empty strings gives the same
			// signature as the overload without fees.
			hmacString=hmacString+cmd
				+merchantId
				+orderId
				+amount
				+cur
				+pid
				+callbackUrl
				+mp
				+frpId
				+telNum
				+details
				+orderType
				+autoSplit
				+srcFee
				+tgtFee
				+needRsp;
			string hmac=digestor.HmacSign(hmacString,keyValue);


			string formString="";
			formString=formString+"<form name='"+HttpUtility.HtmlAttributeEncode(formName)+"' action='"+BuyDiffluence.nodeAuthorizationURL+"' method='post'>";

			formString=formString+"<input type='hidden' name='p0_Cmd' value='"+cmd+"'>";
			formString=formString+"<input type='hidden' name='p1_MerId' value='"+HttpUtility.HtmlAttributeEncode(merchantId)+"'>";
			formString=formString+"<input type='hidden' name='p2_Order' value='"+HttpUtility.HtmlAttributeEncode(orderId)+"'>";
			formString=formString+"<input type='hidden' name='p3_Amt' value='"+HttpUtility.HtmlAttributeEncode(amount)+"'>";
			formString=formString+"<input type='hidden' name='p4_Cur' value='"+HttpUtility.HtmlAttributeEncode(cur)+"'>";
			formString=formString+"<input type='hidden' name='p5_Pid' value='"+HttpUtility.HtmlAttributeEncode(pid)+"'>";
			formString=formString+"<input type='hidden' name='p6_Url' value='"+HttpUtility.HtmlAttributeEncode(callbackUrl)+"'>";
			
			formString=formString+"<input type='hidden' name='p7_MP' value='"+HttpUtility.HtmlAttributeEncode(mp)+"'>";
			formString=formString+"<input type='hidden' name='p8_FrpId' value='"+HttpUtility.HtmlAttributeEncode(frpId)+"'>";
			formString=formString+"<input type='hidden' name='p9_TelNum' value='"+HttpUtility.HtmlAttributeEncode(telNum)+"'>";
			formString=formString+"<input type='hidden' name='pa_Details' value='"+HttpUtility.HtmlAttributeEncode(details)+"'>";
			formString=formString+"<input type='hidden' name='pb_OrderType' value='"+HttpUtility.HtmlAttributeEncode(orderType)+"'>";
			formString=formString+"<input type='hidden' name='pc_AutoSplit' value='"+HttpUtility.HtmlAttributeEncode(autoSplit)+"'>";
		
			// Both fee fields use the ph_ prefix and must carry exactly the srcFee and tgtFee
			// values that were signed above.
			formString=formString+"<input type='hidden' name='ph_SrcFee' value='"+HttpUtility.HtmlAttributeEncode(srcFee)+"'>";
			formString=formString+"<input type='hidden' name='ph_TgtFee' value='"+HttpUtility.HtmlAttributeEncode(tgtFee)+"'>";

			formString=formString+"<input type='hidden' name='pr_NeedResponse' value='"+needRsp+"'>";
			formString=formString+"<input type='hidden' name='hmac' value='"+hmac+"'>";
			formString=formString+"</form>";

			return formString;
		}

		
		/// <功 能:城市分销B2C交易请求URL(不带请求平台费用)
		public static string CreateUrl(string merchantId,string keyValue,string orderId,string amount,string cur,string pid,string callbackUrl,string mp,
										string frpId,string telNum,string details,string orderType,string autoSplit)
		{			
			string cmd="Buy";
			string needRsp="1";

			Digest digestor=new Digest();
			string hmacString="";
			// Signed exactly like the matching CreateForm, so a URL and a form built from the same
			// arguments carry the same signature.
			hmacString=hmacString+cmd
				+merchantId
				+orderId
				+amount
				+cur
				+pid
				+callbackUrl
				+mp
				+frpId
				+telNum
				+details
				+orderType
				+autoSplit
				+needRsp;
			string hmac=digestor.HmacSign(hmacString,keyValue);

			// Only pid, callbackUrl, mp and details are escaped here; merchantId, orderId, amount,
			// cur, frpId, telNum, orderType and autoSplit are appended as passed, so callers
			// supply them already fit for a query string.
			string url = BuyDiffluence.nodeAuthorizationURL;
			url=url+"?p0_Cmd="+cmd;
			url=url+"&p1_MerId="+merchantId;
			url=url+"&p2_Order="+orderId;
			url=url+"&p3_Amt="+amount;
			url=url+"&p4_Cur="+cur;
			// UrlEncode with gb2312 turns each non-ASCII character into its gb2312 bytes, each
			// percent-escaped, and a space into '+'; the receiver decodes with the same charset
			// before checking the signature over the raw text.
			url=url+"&p5_Pid="+HttpUtility.UrlEncode(pid,Encoding.GetEncoding("gb2312"));
			url=url+"&p6_Url="	+HttpUtility.UrlEncode(callbackUrl,Encoding.GetEncoding("gb2312"));
			url=url+"&p7_MP="+HttpUtility.UrlEncode(mp,Encoding.GetEncoding("gb2312"));
			url=url+"&p8_FrpId="+frpId;
			url=url+"&p9_TelNum="+telNum;
			url=url+"&pa_Details="+HttpUtility.UrlEncode(details,Encoding.GetEncoding("gb2312"));
			url=url+"&pb_OrderType="+orderType;
			url=url+"&pc_AutoSplit="+autoSplit;
			url=url+"&pr_NeedResponse="+needRsp;
			url=url+"&hmac="+hmac;
			
			return url;
		}
		
		/// <功 能:城市分销B2C交易请求URL(带请求平台费用)
		public static string CreateUrl(string merchantId,string keyValue,string orderId,string amount,string cur,string pid,string callbackUrl,string mp,
			string frpId,string telNum,string details,string orderType,string autoSplit,
			string srcFee,string tgtFee)
		{			
			string cmd="Buy";
			string needRsp="1";

			Digest digestor=new Digest();
			string hmacString="";
			// Same field order as the fee-bearing CreateForm, with srcFee and tgtFee just before
			// needRsp.
			hmacString=hmacString+cmd
				+merchantId
				+orderId
				+amount
				+cur
				+pid
				+callbackUrl
				+mp
				+frpId
				+telNum
				+details
				+orderType
				+autoSplit
				+srcFee
				+tgtFee
				+needRsp;
			string hmac=digestor.HmacSign(hmacString,keyValue);

			string url=BuyDiffluence.nodeAuthorizationURL;
			url=url+"?p0_Cmd="+cmd;
			url=url+"&p1_MerId="+merchantId;
			url=url+"&p2_Order="+orderId;
			url=url+"&p3_Amt="+amount;
			url=url+"&p4_Cur="+cur;
			url=url+"&p5_Pid="+HttpUtility.UrlEncode(pid,Encoding.GetEncoding("gb2312"));
			url=url+"&p6_Url="	+HttpUtility.UrlEncode(callbackUrl,Encoding.GetEncoding("gb2312"));
			url=url+"&p7_MP="+HttpUtility.UrlEncode(mp,Encoding.GetEncoding("gb2312"));
			url=url+"&p8_FrpId="+frpId;
			url=url+"&p9_TelNum="+telNum;
			url=url+"&pa_Details="+HttpUtility.UrlEncode(details,Encoding.GetEncoding("gb2312"));
			url=url+"&pb_OrderType="+orderType;
			url=url+"&pc_AutoSplit="+autoSplit;

			// The fee values are appended without escaping, like the amount.
			url=url+"&ph_SrcFee="+srcFee;
			url=url+"&ph_TgtFee="+tgtFee;
			url=url+"&pr_NeedResponse="+needRsp;
			url=url+"&hmac="+hmac;
			
			return url;
		}


		/// <功 能:回调验证
		public static bool VerifyCallback(string merchantId,string keyValue,string cmd,string code,string trxId,string amount,
										string cur,string pId,string orderId,string mp,string bType,string details,string splitStatus,string hmac)
		{			
			// Checks a callback by signing its fields again with the merchant key and comparing
			// the result with the hmac the callback carried.
			Digest digestor=new Digest();
			string hmacString="";
			// The callback order differs from the request order: merchantId comes before cmd, no
			// needRsp is added, and the received hmac itself is left out of the string.
			hmacString=hmacString+merchantId
				+cmd
				+code
				+trxId
				+amount
				+cur
				+pId
				+orderId
				+mp
				+bType
				+details
				+splitStatus;
			string newHmac=digestor.HmacSign(hmacString,keyValue);

			// String == is an ordinal, case-sensitive comparison, so a signature that differs from
			// the recomputed one in any character, including letter case, fails.
			if(hmac==newHmac)
				return true;
			else
				return false;
		}


		/// <功 能:会员使用冠通代付基础生成间连注册URL
		public static string IndirectRegisterUrl(string merchantId,string keyValue,string remoteLoginName,string backUrl,string isRegistered,string isYBT)
		{
			// Signs cmd, merchantId, remoteLoginName, backUrl, isRegistered and isYBT in that
			// order; isRegistered is sent as pa0_Mode and isYBT as pa1_Mode.
			string cmd="IndirectRegister";
			Digest digestor=new Digest();
			string hmacString="";
			hmacString=hmacString+cmd
				+merchantId
				+remoteLoginName
				+backUrl
				+isRegistered
				+isYBT;
			string hmac=digestor.HmacSign(hmacString,keyValue);
			
			// Register requests go to their own address rather than nodeAuthorizationURL.
			string url="https://www.ralvatec.com/selfservice/indirectRegister.action";
			url=url+"?p0_Cmd="+cmd;
			url=url+"&p1_MerId="+merchantId;
			// Only the login name and the return URL are gb2312-escaped; the mode flags are
			// appended as passed.
			url=url+"&p2_RemoteLoginName="+HttpUtility.UrlEncode(remoteLoginName,Encoding.GetEncoding("gb2312"));
			url=url+"&p8_Url="	+HttpUtility.UrlEncode(backUrl,Encoding.GetEncoding("gb2312"));
			url=url+"&pa0_Mode="+isRegistered;
			url=url+"&pa1_Mode="+isYBT;
			url=url+"&hmac="+hmac;
			
			return url;
		}
		
		/// <功 能:会员使用冠通代付基础生成间连注册URL(增加设置最低请求打款金额pc_MinAmount)
		public static string IndirectRegisterUrl(string merchantId,string keyValue,string remoteLoginName,string backUrl,string isRegistered,string isYBT,string minAmount)
		{
			string cmd="IndirectRegister";
			Digest digestor=new Digest();
			string hmacString="";
			// minAmount is signed after isYBT and sent as pc_MinAmount after the mode fields; the
			// rest matches the overload without it.
			hmacString=hmacString+cmd
				+merchantId
				+remoteLoginName
				+backUrl
				+isRegistered
				+isYBT
				+minAmount;
			string hmac=digestor.HmacSign(hmacString,keyValue);

			string url="https://www.ralvatec.com/selfservice/indirectRegister.action";
			url=url+"?p0_Cmd="+cmd;
			url=url+"&p1_MerId="+merchantId;
			url=url+"&p2_RemoteLoginName="+HttpUtility.UrlEncode(remoteLoginName,Encoding.GetEncoding("gb2312"));
			url=url+"&p8_Url="	+HttpUtility.UrlEncode(backUrl,Encoding.GetEncoding("gb2312"));
			url=url+"&pa0_Mode="+isRegistered;
			url=url+"&pa1_Mode="+isYBT;
			url=url+"&pc_MinAmount="+minAmount;
			url=url+"&hmac="+hmac;
			
			return url;
		}
		
		/// <功 能:会员使用冠通代付基础生成间连注册表单
		public static string IndirectRegisterForm(string merchantId,string keyValue,string remoteLoginName,string backUrl,string isRegistered,string isYBT,string formName)
		{
			string cmd="IndirectRegister";
			Digest digestor=new Digest();
			string hmacString="";
			// Same signing order as IndirectRegisterUrl, so the form and URL built from equal
			// arguments carry the same signature.
			hmacString=hmacString+cmd
				+merchantId
				+remoteLoginName
				+backUrl
				+isRegistered
				+isYBT;
			
			string hmac=digestor.HmacSign(hmacString,keyValue);

			// Posts to the same register address the URL variants use.
			string formString="<form name='"+HttpUtility.HtmlAttributeEncode(formName)+"' action='https://www.ralvatec.com/selfservice/indirectRegister.action' method='post'>";			
			formString=formString+"<input type='hidden' name='p0_Cmd' value='"+cmd+"'>";
			formString=formString+"<input type='hidden' name='p1_MerId' value='"+HttpUtility.HtmlAttributeEncode(merchantId)+"'>";
			formString=formString+"<input type='hidden' name='p2_RemoteLoginName' value='"+HttpUtility.HtmlAttributeEncode(remoteLoginName)+"'>";
			formString=formString+"<input type='hidden' name='p8_Url' value='"+HttpUtility.HtmlAttributeEncode(backUrl)+"'>";
			formString=formString+"<input type='hidden' name='pa0_Mode' value='"+HttpUtility.HtmlAttributeEncode(isRegistered)+"'>";
			formString=formString+"<input type='hidden' name='pa1_Mode' value='"+HttpUtility.HtmlAttributeEncode(isYBT)+"'>";
			formString=formString+"<input type='hidden' name='hmac' value='"+hmac+"'>";
			formString=formString+"</form>";

			return formString;
		}
		
		/// <功 能:会员使用冠通代付基础生成间连注册表单(增加设置最低请求打款金额pc_MinAmount)
		public static string IndirectRegisterForm(string merchantId,string keyValue,string remoteLoginName,string backUrl,string isRegistered,string isYBT,string minAmount,string formName)
		{
			string cmd="IndirectRegister";
			Digest digestor=new Digest();
			string hmacString="";
			// Same order as the shorter overload, with minAmount added after isYBT.
			hmacString=hmacString+cmd
				+merchantId
				+remoteLoginName
				+backUrl
				+isRegistered
				+isYBT
				+minAmount;
			      
			string hmac=digestor.HmacSign(hmacString,keyValue);

			string formString="<form name='"+HttpUtility.HtmlAttributeEncode(formName)+"' action='https://www.ralvatec.com/selfservice/indirectRegister.action' method='post'>";			
			formString=formString+"<input type='hidden' name='p0_Cmd' value='"+cmd+"'>";
			formString=formString+"<input type='hidden' name='p1_MerId' value='"+HttpUtility.HtmlAttributeEncode(merchantId)+"'>";
			formString=formString+"<input type='hidden' name='p2_RemoteLoginName' value='"+HttpUtility.HtmlAttributeEncode(remoteLoginName)+"'>";
			formString=formString+"<input type='hidden' name='p8_Url' value='"+HttpUtility.HtmlAttributeEncode(backUrl)+"'>";
			formString=formString+"<input type='hidden' name='pa0_Mode' value='"+HttpUtility.HtmlAttributeEncode(isRegistered)+"'>";
			formString=formString+"<input type='hidden' name='pa1_Mode' value='"+HttpUtility.HtmlAttributeEncode(isYBT)+"'>";
			// Written just before the signature so every signed value is present as an input.
			formString=formString+"<input type='hidden' name='pc_MinAmount' value='"+HttpUtility.HtmlAttributeEncode(minAmount)+"'>";
			formString=formString+"<input type='hidden' name='hmac' value='"+hmac+"'>";
			formString=formString+"</form>";

			return formString;
		}


		/// <功 能:验证间连会员注册签名
		public static bool VerifyCallbackIndirectRegister(string merchantId,string keyValue,string cmd,string code,string agentUserName,string agentCustomerNumber,string hmac)
		{			
			Digest digestor=new Digest();
			string hmacString="";
			// Signs merchantId, cmd, code, agentUserName and agentCustomerNumber in that order;
			// the received hmac is compared with the result by exact string equality below.
			hmacString=hmacString+merchantId
				+cmd
				+code
				+agentUserName
				+agentCustomerNumber;
			string newHmac=digestor.HmacSign(hmacString,keyValue);

			if(hmac==newHmac)
				return true;
			else
				return false;
		}
		

		/// <功 能:使用冠通代付基础生成间连冠通加载URL
		public static string IndirectLoadUrl(string merchantId,string keyValue,string orderId,string amount,string frpId,string targetId)
		{
			// Signs cmd, merchantId, orderId, amount, frpId and targetId; frpId goes out as
			// pd_FrpId and targetId as pe_TargetId, not under the p8 and p5 names the Buy builders
			// use.
			string cmd="IndirectLoad";
			Digest digestor=new Digest();
			string hmacString="";
			hmacString=hmacString+cmd
				+merchantId
				+orderId
				+amount
				+frpId
				+targetId;
			string hmac=digestor.HmacSign(hmacString,keyValue);
			
			// Load requests use a separate address from both the Buy and register builders.
			string url="https://www.ralvatec.com/app-merchant-proxy/controller.action";
			url=url+"?p0_Cmd="+cmd;
			url=url+"&p1_MerId="+merchantId;
			url=url+"&p2_Order="+orderId;
			url=url+"&p3_Amt="+amount;
			url=url+"&pd_FrpId="+frpId;
			// Only targetId is gb2312-escaped; orderId, amount and frpId are appended as passed.
			url=url+"&pe_TargetId="+HttpUtility.UrlEncode(targetId,Encoding.GetEncoding("gb2312"));
			url=url+"&hmac="+hmac;
			
			return url;
		}
		
		/// <功 能:使用冠通代付基础生成间连冠通加载FROM
		public static string IndirectLoadFrom(string merchantId,string keyValue,string orderId,string amount,string frpId,string targetId,string formName)
		{
			// Form counterpart of IndirectLoadUrl, signed the same way and posting to the same
			// address.
			string cmd="IndirectLoad";
			Digest digestor=new Digest();
			string hmacString="";
			hmacString=hmacString+cmd
				+merchantId
				+orderId
				+amount
				+frpId
				+targetId;
			string hmac=digestor.HmacSign(hmacString,keyValue);

			string formString="<form name='"+HttpUtility.HtmlAttributeEncode(formName)+"' action='https://www.ralvatec.com/app-merchant-proxy/controller.action' method='post'>";			
			formString=formString+"<input type='hidden' name='p0_Cmd' value='"+cmd+"'>";
			formString=formString+"<input type='hidden' name='p1_MerId' value='"+HttpUtility.HtmlAttributeEncode(merchantId)+"'>";
			formString=formString+"<input type='hidden' name='p2_Order' value='"+HttpUtility.HtmlAttributeEncode(orderId)+"'>";
			formString=formString+"<input type='hidden' name='p3_Amt' value='"+HttpUtility.HtmlAttributeEncode(amount)+"'>";
			formString=formString+"<input type='hidden' name='pd_FrpId' value='"+HttpUtility.HtmlAttributeEncode(frpId)+"'>";
			formString=formString+"<input type='hidden' name='pe_TargetId' value='"+HttpUtility.HtmlAttributeEncode(targetId)+"'>";
			formString=formString+"<input type='hidden' name='hmac' value='"+hmac+"'>";
			formString=formString+"</form>";

			return formString;
		}
		

		/// <功 能:城市分销B2C直连调用 SvaTransfer 方法进行冠通转账
		public static BuyDiffluenceSvaTransferResult SvaTransfer(string merchantId,string keyValue,string orderId,string amount,string targetName,string sourceName)
		{			
			// Unlike the form and URL builders, this and the following methods send the request
			// from the server themselves and read the reply.
			string cmd="SvaTransfer";			

			string hmacString="";
			string hmac="";
			string param="";

			Digest digestor=new Digest();
			HttpUtils httpUtils=new HttpUtils();

			// Signs cmd, merchantId, orderId, amount, targetName and sourceName; the two names are
			// signed raw and gb2312-escaped only in the body.
			hmacString=hmacString+cmd
				+merchantId
				+orderId
				+amount
				+targetName
				+sourceName;
			hmac=digestor.HmacSign(hmacString,keyValue);
			
			// The request body has no leading '?' because it is sent as the parameter string of
			// SendRequest rather than appended to a URL.
			param="p0_Cmd="+cmd;
			param=param+"&p1_MerId="+merchantId;
			param=param+"&p2_Order="+orderId;
			param=param+"&p3_Amt="+amount;
			param=param+"&p4_TargetName="+HttpUtility.UrlEncode(targetName,Encoding.GetEncoding("gb2312"));
			param=param+"&p5_SourceName="+HttpUtility.UrlEncode(sourceName,Encoding.GetEncoding("gb2312"));
			param=param+"&hmac="+hmac;

			// Transfers go to an address of their own, distinct from nodeAuthorizationURL.
			string htmlStr=httpUtils.SendRequest("https://yws.ralvatec.com/invoke/command.action",param);
			// Only r1_Code is read from the reply; it is left as text, and the full request string
			// is stored with it in the result.
			string returnCode=GetQueryString("r1_Code",htmlStr);
			BuyDiffluenceSvaTransferResult result=new BuyDiffluenceSvaTransferResult(returnCode,param);
			return result;
		}
		

		/// <功 能:城市分销B2C直连调用 RegistMerchant 方法进行外部门店注册
		public static BuyDiffluenceRegistMerchantResult CreateRegistMerchant(string merchantId,string keyValue,string loginName,string password,string realName,string briefName,string email,string telphone,string mobilePhone)
		{			
			string cmd="RegistMerchant";
			
			string hmacString="";
			string hmac="";
			string param="";

			Digest digestor=new Digest();
			HttpUtils httpUtils = new HttpUtils();		

			// Nine fields are signed in this order; the password is part of both the signed string
			// and the body.
			hmacString=hmacString+cmd
				+merchantId
				+loginName
				+password
				+realName
				+briefName
				+email
				+telphone
				+mobilePhone;
			hmac=digestor.HmacSign(hmacString,keyValue);
			
			param="p0_Cmd="+cmd;
			param=param+"&p1_MerId="+merchantId;
			param=param+"&p2_LoginName="+HttpUtility.UrlEncode(loginName,Encoding.GetEncoding("gb2312"));
			param=param+"&p3_Password="+HttpUtility.UrlEncode(password,Encoding.GetEncoding("gb2312"));
			param=param+"&p4_RealName="+HttpUtility.UrlEncode(realName,Encoding.GetEncoding("gb2312"));
			param=param+"&p5_BriefName="+HttpUtility.UrlEncode(briefName,Encoding.GetEncoding("gb2312"));
			param=param+"&p6_Email="+HttpUtility.UrlEncode(email,Encoding.GetEncoding("gb2312"));
			// Both phone numbers are appended without escaping; the text fields above are
			// gb2312-escaped.
			param=param+"&p7_Telphone="+telphone;
			param=param+"&p8_MobilePhone="+mobilePhone;
			param=param+"&hmac="+hmac;
			// The reply text is searched by key for the code, the new merchant id and an error
			// message, each stored as a string in the result.
			string htmlStr = httpUtils.SendRequest(BuyDiffluence.nodeAuthorizationURL,param);
			string returnCode=GetQueryString("r1_Code",htmlStr);
			string returnMerid=GetQueryString("r2_MerId",htmlStr);
			string errormsg=GetQueryString("errorMsg",htmlStr);
			BuyDiffluenceRegistMerchantResult result=new BuyDiffluenceRegistMerchantResult(returnCode,returnMerid,errormsg,param);
			return result;
		}
		

		/// <功 能:城市分销B2C直连调用 RegistMerchant 方法进行外部门店注册
		public static BuyDiffluenceRegistMerchantResult CreateRegistMerchant(string merchantId,string keyValue,string loginName,string password,string realName,string briefName,string email,string telphone,string mobilePhone,string question,string answer)
		{			
			string cmd="RegistMerchant";
			
			string hmacString="";
			string hmac="";
			string param="";

			Digest digestor=new Digest();
			HttpUtils httpUtils = new HttpUtils();		

			// Adds question and answer after mobilePhone in the signature and as p9_Question and
			// pa_Answer in the body.
			hmacString=hmacString+cmd
				+merchantId
				+loginName
				+password
				+realName
				+briefName
				+email
				+telphone
				+mobilePhone
				+question
				+answer;
			hmac=digestor.HmacSign(hmacString,keyValue);
			
			param="p0_Cmd="+cmd;
			param=param+"&p1_MerId="+merchantId;
			param=param+"&p2_LoginName="+HttpUtility.UrlEncode(loginName,Encoding.GetEncoding("gb2312"));
			param=param+"&p3_Password="+HttpUtility.UrlEncode(password,Encoding.GetEncoding("gb2312"));
			param=param+"&p4_RealName="+HttpUtility.UrlEncode(realName,Encoding.GetEncoding("gb2312"));
			param=param+"&p5_BriefName="+HttpUtility.UrlEncode(briefName,Encoding.GetEncoding("gb2312"));
			param=param+"&p6_Email="+HttpUtility.UrlEncode(email,Encoding.GetEncoding("gb2312"));
			param=param+"&p7_Telphone="+telphone;
			param=param+"&p8_MobilePhone="+mobilePhone;
			param=param+"&p9_Question="+HttpUtility.UrlEncode(question,Encoding.GetEncoding("gb2312"));
			param=param+"&pa_Answer="+HttpUtility.UrlEncode(answer,Encoding.GetEncoding("gb2312"));
			param=param+"&hmac="+hmac;
			string htmlStr = httpUtils.SendRequest(BuyDiffluence.nodeAuthorizationURL,param);
			string returnCode=GetQueryString("r1_Code",htmlStr);
			string returnMerid=GetQueryString("r2_MerId",htmlStr);
			string errormsg=GetQueryString("errorMsg",htmlStr);
			BuyDiffluenceRegistMerchantResult result=new BuyDiffluenceRegistMerchantResult(returnCode,returnMerid,errormsg,param);
			return result;
		}
		
		/// <功 能:城市分销B2C直连调用 RegistMerchant 方法进行外部门店注册(增加请求打款标志位pb_Secret、设置托管账户商户最低打款金额pc_MinAmount)
		public static BuyDiffluenceRegistMerchantResult CreateRegistMerchant(string merchantId,string keyValue,string loginName,string password,string realName,string briefName,string email,string telphone,string mobilePhone,string question,string answer,string secret,string minAmount)
		{			
			string cmd="RegistMerchant";
			string hmacString="";
			string hmac="";
			string param="";
			Digest digestor=new Digest();
			HttpUtils httpUtils = new HttpUtils();
			// Adds secret and minAmount after answer; the body sends them raw as pb_Secret and
			// pc_MinAmount.
			hmacString=hmacString+cmd
				+merchantId
				+loginName
				+password
				+realName
				+briefName
				+email
				+telphone
				+mobilePhone
				+question
				+answer
				+secret
				+minAmount;
			hmac=digestor.HmacSign(hmacString,keyValue);
			param="p0_Cmd="+cmd;
			param=param+"&p1_MerId="+merchantId;
			param=param+"&p2_LoginName="+HttpUtility.UrlEncode(loginName,Encoding.GetEncoding("gb2312"));
			param=param+"&p3_Password="+HttpUtility.UrlEncode(password,Encoding.GetEncoding("gb2312"));
			param=param+"&p4_RealName="+HttpUtility.UrlEncode(realName,Encoding.GetEncoding("gb2312"));
			param=param+"&p5_BriefName="+HttpUtility.UrlEncode(briefName,Encoding.GetEncoding("gb2312"));
			param=param+"&p6_Email="+HttpUtility.UrlEncode(email,Encoding.GetEncoding("gb2312"));
			param=param+"&p7_Telphone="+telphone;
			param=param+"&p8_MobilePhone="+mobilePhone;
			param=param+"&p9_Question="+HttpUtility.UrlEncode(question,Encoding.GetEncoding("gb2312"));
			param=param+"&pa_Answer="+HttpUtility.UrlEncode(answer,Encoding.GetEncoding("gb2312"));
			param=param+"&pb_Secret="+secret;
			param=param+"&pc_MinAmount="+minAmount;
			param=param+"&hmac="+hmac;
			string htmlStr = httpUtils.SendRequest(BuyDiffluence.nodeAuthorizationURL,param);
			string returnCode=GetQueryString("r1_Code",htmlStr);
			string returnMerid=GetQueryString("r2_MerId",htmlStr);
			string errormsg=GetQueryString("errorMsg",htmlStr);
			BuyDiffluenceRegistMerchantResult result=new BuyDiffluenceRegistMerchantResult(returnCode,returnMerid,errormsg,param);
			return result;
		}
		

		/// <功 能:城市分销B2C直连调用 SetMinAmount 方法进行托管账户商户最低打款金额设置
		public static BuyDiffluenceSetMinAmountResult SetDeposit(string merchantId,string keyValue,string loginName,string minAmount)
		{			
			// The method is named SetDeposit but sends the SetMinAmount command.
			string cmd="SetMinAmount";
			string hmacString="";
			string hmac="";
			string param="";

			Digest digestor=new Digest();
			HttpUtils httpUtils = new HttpUtils();

			// Signs cmd, merchantId, loginName and minAmount in that order.
			hmacString=hmacString+cmd+merchantId+loginName+minAmount;
			hmac=digestor.HmacSign(hmacString,keyValue);

			param="p0_Cmd="+cmd;
			param=param+"&p1_MerId="+merchantId;
			param=param+"&p2_LoginName="+HttpUtility.UrlEncode(loginName,Encoding.GetEncoding("gb2312"));
			param=param+"&pc_MinAmount="+minAmount;
			param=param+"&hmac="+hmac;

			string htmlStr = httpUtils.SendRequest(BuyDiffluence.nodeAuthorizationURL,param);
			// This is the only call here that also reads r0_Cmd from the reply.
			string returnCmd=GetQueryString("r0_Cmd",htmlStr);
			string returnCode=GetQueryString("r1_Code",htmlStr);
			string errormsg=GetQueryString("errorMsg",htmlStr);
			BuyDiffluenceSetMinAmountResult result=new BuyDiffluenceSetMinAmountResult(returnCmd,returnCode,errormsg,param);
			return result;
		}
		

		/// <功 能:城市分销B2C直连调用 QueryBalance 方法进行账户余额查询
		public static BuyDiffluenceQueryBalanceResult QueryBalance(string merchantId,string keyValue,string targetId)
		{			
			// Signs cmd, merchantId and targetId; targetId is gb2312-escaped in the body.
			string cmd="QueryBalance";			
			string hmacString="";
			string hmac="";
			string param="";

			Digest digestor=new Digest();
			HttpUtils httpUtils = new HttpUtils();

			hmacString=hmacString+cmd
				+merchantId
				+targetId;
			hmac=digestor.HmacSign(hmacString,keyValue);

			param="p0_Cmd="+cmd;
			param=param+"&p1_MerId="+merchantId;
			param=param+"&p2_TargetId="+HttpUtility.UrlEncode(targetId,Encoding.GetEncoding("gb2312"));
			param=param+"&hmac="+hmac;
			string htmlStr = httpUtils.SendRequest(BuyDiffluence.nodeAuthorizationURL,param);
			string returnCode=GetQueryString("r1_Code",htmlStr);
			// The reply key is spelled r2_Blance, and the lookup must use that exact spelling.
			string returnBlance=GetQueryString("r2_Blance",htmlStr);
			string returnFrozen=GetQueryString("r3_Frozen",htmlStr);
			BuyDiffluenceQueryBalanceResult result=new BuyDiffluenceQueryBalanceResult(returnCode,returnBlance,returnFrozen,param);
			return result;
		}
		

		/// <功 能:城市分销B2C直连调用 PaymentConfirm 方法进行订单发货状态标识修改
		public static BuyDiffluencePaymentConfirmResult PaymentConfirm(string merchantId,string keyValue,string trxId)
		{			
			// Signs cmd, merchantId and trxId; trxId is sent unescaped.
			string cmd="PaymentConfirm";
			string hmacString="";
			string hmac="";
			string param="";

			Digest digestor=new Digest();
			HttpUtils httpUtils = new HttpUtils();

			hmacString=hmacString+cmd+merchantId+trxId;
			hmac=digestor.HmacSign(hmacString,keyValue);

			param="p0_Cmd="+cmd;
			param=param+"&p1_MerId="+merchantId;
			param=param+"&p2_TrxId="+trxId;
			param=param+"&hmac="+hmac;

			string htmlStr = httpUtils.SendRequest(BuyDiffluence.nodeAuthorizationURL,param);
			string returnCode=GetQueryString("r1_Code",htmlStr);
			BuyDiffluencePaymentConfirmResult result=new BuyDiffluencePaymentConfirmResult(returnCode,param);
			return result;
		}
		

		/// <功 能:城市分销B2C直连调用 Refund 方法进行交易退款
		public static BuyDiffluenceRefundResult Refund(string merchantId,string keyValue,string trxId,string desc,string details,string amount)
		{			
			// Signs cmd, merchantId, trxId, desc, details and amount; desc and details are
			// gb2312-escaped in the body, and amount is sent raw as p5_Amt.
			string cmd="Refund";			
			string hmacString="";
			string hmac="";
			string param="";

			Digest digestor=new Digest();
			HttpUtils httpUtils = new HttpUtils();

			hmacString=hmacString+cmd
				+merchantId
				+trxId
				+desc
				+details
				+amount;
			hmac=digestor.HmacSign(hmacString,keyValue);
			// param starts empty, so the first field is appended without an '&'.
			param=param+"p0_Cmd="+cmd;
			param=param+"&p1_MerId="+merchantId;
			param=param+"&p2_TrxId="+trxId;
			param=param+"&p3_Desc="+HttpUtility.UrlEncode(desc,Encoding.GetEncoding("gb2312"));
			param=param+"&p4_Details="+HttpUtility.UrlEncode(details,Encoding.GetEncoding("gb2312"));
			param=param+"&p5_Amt="+amount;
			param=param+"&hmac="+hmac;
			string htmlStr = httpUtils.SendRequest(BuyDiffluence.nodeAuthorizationURL,param);
			string returnCode=GetQueryString("r1_Code",htmlStr);
			string returnErrorMsg=GetQueryString("errorMsg",htmlStr);
			BuyDiffluenceRefundResult result=new BuyDiffluenceRefundResult(returnCode,returnErrorMsg,param);
			return result;
		}


		/// <功 能:城市分销B2C直连调用 RefundExt 方法进行交易退款
		public static BuyDiffluenceRefundResult RefundExt(string merchantId,string keyValue,string trxId,string desc,string details,string amount)
		{			
			// Same fields, signing order and reply keys as Refund; only the command name differs.
			string cmd="RefundExt";			
			string hmacString="";
			string hmac="";
			string param="";

			Digest digestor=new Digest();
			HttpUtils httpUtils = new HttpUtils();

			hmacString=hmacString+cmd
				+merchantId
				+trxId
				+desc
				+details
				+amount;
			hmac=digestor.HmacSign(hmacString,keyValue);
			param=param+"p0_Cmd="+cmd;
			param=param+"&p1_MerId="+merchantId;
			param=param+"&p2_TrxId="+trxId;
			param=param+"&p3_Desc="+HttpUtility.UrlEncode(desc,Encoding.GetEncoding("gb2312"));
			param=param+"&p4_Details="+HttpUtility.UrlEncode(details,Encoding.GetEncoding("gb2312"));
			param=param+"&p5_Amt="+amount;
			param=param+"&hmac="+hmac;
			string htmlStr = httpUtils.SendRequest(BuyDiffluence.nodeAuthorizationURL,param);
			string returnCode=GetQueryString("r1_Code",htmlStr);
			string returnErrorMsg=GetQueryString("errorMsg",htmlStr);
			BuyDiffluenceRefundResult result=new BuyDiffluenceRefundResult(returnCode,returnErrorMsg,param);
			return result;
		}
		
		/// <功 能:城市分销B2C直连调用 QueryOrder 方法进行查询订单
		public static BuyDiffluenceQueryOrderResult QueryOrder(string merchantId,string keyValue,string orderId,string trxId)
		{			
			string cmd="QueryOrder";			
			string hmacString="";
			string hmac="";
			string param="";

			Digest digestor=new Digest();
			HttpUtils httpUtils = new HttpUtils();

			// Signs cmd, merchantId, orderId and trxId in that order; both ids are sent unescaped.
			hmacString=hmacString+cmd
				+merchantId
				+orderId
				+trxId;
			hmac=digestor.HmacSign(hmacString,keyValue);
			param=param+"p0_Cmd="+cmd;
			param=param+"&p1_MerId="+merchantId;
			param=param+"&p2_Order="+orderId;
			param=param+"&p2_TrxId="+trxId;
			param=param+"&hmac="+hmac;
			string htmlStr =httpUtils.SendRequest(BuyDiffluence.nodeAuthorizationURL,param);
			// Reads ten reply keys, r1_Code through ra_refAmount, all kept as unparsed strings.
			string returnCode=GetQueryString("r1_Code",htmlStr);
			string returnTrxId=GetQueryString("r2_TrxId",htmlStr);
			string returnAmt=GetQueryString("r3_Amt",htmlStr);
			string returnCur=GetQueryString("r4_Cur",htmlStr);
			string returnPid=GetQueryString("r5_Pid",htmlStr);
			string returnOrder=GetQueryString("r6_Order",htmlStr);
			string returnDetails=GetQueryString("r7_Details",htmlStr);
			string returnMP=GetQueryString("r8_MP",htmlStr);
			string returnRefCount=GetQueryString("r9_refCount",htmlStr);
			string returnRefAmount=GetQueryString("ra_refAmount",htmlStr);
			// Arguments are passed in the order the result constructor expects, with the request
			// string last.
			BuyDiffluenceQueryOrderResult result=new BuyDiffluenceQueryOrderResult(
				returnCode,
				returnTrxId,
				returnAmt,
				returnCur,
				returnPid,
				returnOrder,
				returnDetails,
				returnMP,
				returnRefCount,
				returnRefAmount,
				param);
			return result;
		}
		

	}
}
