/*
 * Checks, with no gateway running, that the SDK's URLs and forms list their fields in a fixed
 * order with the expected encoding and hmac. It also checks that each callback check accepts the
 * hmac over the given values and rejects it once a single value changes. Every expected hmac
 * depends on MerId and Key below, so changing either breaks all of them. BuyDiffluence is expected
 * to target the production host and to add pr_NeedResponse to Buy, while QaBuyDiffluence targets
 * the QA host without it. A form carries the same signed values as its URL, so both share one
 * hmac.
 */
using System.Collections.Generic;
using Xunit;

namespace com.ralvatec.Tests
{
	/// <summary>
	/// Forms, URLs and callback checks, signed offline. The hmac values are known answers from
	/// printf %s "$source" | openssl dgst -md5 -hmac testkey
	/// </summary>
	public class SigningTests
	{
		const string MerId = "10001126856", Key = "testkey";
		const string Prod = "https://www.ralvatec.com/app-airsupport/AirSupportService.action";
		const string Qa = "http://qa.ralvatec.com/app-airsupport/AirSupportService.action";
		const string Callback = "http://shop.example/callback";

		[Fact]
		public void BuyDiffluence_BuyRequest_SignsEveryFieldWithNeedResponse()
		{
			// The expected URL keeps every field, even the empty p8_FrpId. It percent-encodes
			// values as gb2312 in lowercase hex, the callback URL included, and ends with the
			// hmac.
			Assert.Equal(Prod + "?p0_Cmd=Buy&p1_MerId=10001126856&p2_Order=ORD001&p3_Amt=0.01&p4_Cur=CNY&p5_Pid=%ca%d6%bb%fa"
				+ "&p6_Url=http%3a%2f%2fshop.example%2fcallback&p7_MP=mp&p8_FrpId=&p9_TelNum=13800000000&pa_Details=details"
				+ "&pb_OrderType=1&pc_AutoSplit=0&pr_NeedResponse=1&hmac=c1f2309b2b1ec77a7b86d5c42ca61a72",
				BuyDiffluence.CreateUrl(MerId, Key, "ORD001", "0.01", "CNY", "手机", Callback, "mp", "", "13800000000", "details", "1", "0"));
			// The overload with two fee values inserts ph_SrcFee and ph_TgtFee before
			// pr_NeedResponse, which changes the hmac.
			Assert.EndsWith("&pc_AutoSplit=0&ph_SrcFee=0.10&ph_TgtFee=0.20&pr_NeedResponse=1&hmac=3ad9da7a7dbaac7e23c328a2667bdb38",
				BuyDiffluence.CreateUrl(MerId, Key, "ORD001", "0.01", "CNY", "手机", Callback, "mp", "", "13800000000", "details", "1", "0", "0.10", "0.20"));

			string form = BuyDiffluence.CreateForm(MerId, Key, "ORD001", "0.01", "CNY", "手机", Callback, "mp", "", "13800000000", "details", "1", "0", "buy");
			Dictionary<string, string> fields = Forms.Fields(form);
			Assert.Equal(Prod, Forms.Action(form));
			// Fourteen request fields plus hmac.
			Assert.Equal(15, fields.Count);
			// Form values, read after HTML decoding, carry no URL encoding, unlike the URL above.
			Assert.Equal(Callback, fields["p6_Url"]);
			Assert.Equal("1", fields["pr_NeedResponse"]);
			Assert.Equal("c1f2309b2b1ec77a7b86d5c42ca61a72", fields["hmac"]);

			fields = Forms.Fields(BuyDiffluence.CreateForm(MerId, Key, "ORD001", "0.01", "CNY", "手机", Callback, "mp", "", "13800000000", "details", "1", "0", "0.10", "0.20", "buy"));
			Assert.Equal("0.10", fields["ph_SrcFee"]);
			Assert.Equal("0.20", fields["ph_TgtFee"]);
			Assert.Equal("3ad9da7a7dbaac7e23c328a2667bdb38", fields["hmac"]);

			// The hidden inputs use single-quoted attributes, so quotes and '<' in the form name
			// or values must be HTML-escaped. The name shows as &#39;, and the values decode back
			// exactly.
			form = BuyDiffluence.CreateForm(MerId, Key, "ORD001", "0.01", "CNY", "it's <b>", Callback, "mp", "", "", "say \"hi\"", "1", "0", "buy'1");
			Assert.StartsWith("<form name='buy&#39;1' ", form);
			Assert.Equal(new[] { "it's <b>", "say \"hi\"" }, new[] { Forms.Fields(form)["p5_Pid"], Forms.Fields(form)["pa_Details"] });
		}

		[Fact]
		public void QaBuyDiffluence_BuyRequest_SignsEveryFieldWithoutNeedResponse()
		{
			Assert.Equal(Qa + "?p0_Cmd=Buy&p1_MerId=10001126856&p2_Order=ORD001&p3_Amt=0.01&p4_Cur=CNY&p5_Pid=%ca%d6%bb%fa"
				+ "&p6_Url=http%3a%2f%2fshop.example%2fcallback&p7_MP=mp&p8_FrpId=&p9_TelNum=13800000000&pa_Details=details"
				+ "&pb_OrderType=1&pc_AutoSplit=0&hmac=e42a64c14f1b6989c7b586b3a1bc9e23",
				QaBuyDiffluence.CreateUrl(MerId, Key, "ORD001", "0.01", "CNY", "手机", Callback, "mp", "", "13800000000", "details", "1", "0"));
			Assert.EndsWith("&pc_AutoSplit=0&ph_SrcFee=0.10&ph_TgtFee=0.20&hmac=14656d2ea0cd6ea3be26ce6da6681199",
				QaBuyDiffluence.CreateUrl(MerId, Key, "ORD001", "0.01", "CNY", "手机", Callback, "mp", "", "13800000000", "details", "1", "0", "0.10", "0.20"));

			string form = QaBuyDiffluence.CreateForm(MerId, Key, "ORD001", "0.01", "CNY", "手机", Callback, "mp", "", "13800000000", "details", "1", "0", "buy");
			Dictionary<string, string> fields = Forms.Fields(form);
			Assert.Equal(Qa, Forms.Action(form));
			// One field fewer than BuyDiffluence, because pr_NeedResponse is left out.
			Assert.Equal(14, fields.Count);
			Assert.Equal("e42a64c14f1b6989c7b586b3a1bc9e23", fields["hmac"]);

			fields = Forms.Fields(QaBuyDiffluence.CreateForm(MerId, Key, "ORD001", "0.01", "CNY", "手机", Callback, "mp", "", "13800000000", "details", "1", "0", "0.10", "0.20", "buy"));
			Assert.Equal("0.20", fields["ph_TgtFee"]);
			Assert.Equal("14656d2ea0cd6ea3be26ce6da6681199", fields["hmac"]);
			// The QA form must escape an apostrophe in a value as well.
			Assert.Equal("it's", Forms.Fields(QaBuyDiffluence.CreateForm(MerId, Key, "ORD001", "0.01", "CNY", "it's", Callback, "mp", "", "", "", "1", "0", "buy"))["p5_Pid"]);
		}

		[Fact]
		public void VerifyCallback_AcceptsTheGatewaysHmacAndRejectsAChangedField()
		{
			// Both classes accept the same hmac over the same values. Each false case changes one
			// value: the amount in the second call and the code in the fourth.
			const string hmac = "986834fe972c01940b4f1189377369f2";
			Assert.True(BuyDiffluence.VerifyCallback(MerId, Key, "Buy", "1", "TRX1", "0.01", "CNY", "pid", "ORD001", "mp", "1", "d", "0", hmac));
			Assert.False(BuyDiffluence.VerifyCallback(MerId, Key, "Buy", "1", "TRX1", "100.01", "CNY", "pid", "ORD001", "mp", "1", "d", "0", hmac));
			Assert.True(QaBuyDiffluence.VerifyCallback(MerId, Key, "Buy", "1", "TRX1", "0.01", "CNY", "pid", "ORD001", "mp", "1", "d", "0", hmac));
			Assert.False(QaBuyDiffluence.VerifyCallback(MerId, Key, "Buy", "0", "TRX1", "0.01", "CNY", "pid", "ORD001", "mp", "1", "d", "0", hmac));
		}

		[Fact]
		public void IndirectRegister_UrlFormAndCallback()
		{
			// plain signs the register request without pc_MinAmount and withMin signs it with
			// pc_MinAmount. Every overload that adds the minimum must give withMin, whether it
			// builds a URL or a form, and in either class.
			const string back = "http://shop.example/back", plain = "762ef963c9de6cea840c5f88af14498f", withMin = "9dca9626ff471254cd53cc50599d43ac";
			Assert.Equal("https://www.ralvatec.com/selfservice/indirectRegister.action?p0_Cmd=IndirectRegister&p1_MerId=10001126856"
				+ "&p2_RemoteLoginName=shop01&p8_Url=http%3a%2f%2fshop.example%2fback&pa0_Mode=0&pa1_Mode=1&hmac=" + plain,
				BuyDiffluence.IndirectRegisterUrl(MerId, Key, "shop01", back, "0", "1"));
			Assert.EndsWith("&pa1_Mode=1&pc_MinAmount=100&hmac=" + withMin, QaBuyDiffluence.IndirectRegisterUrl(MerId, Key, "shop01", back, "0", "1", "100"));

			string form = BuyDiffluence.IndirectRegisterForm(MerId, Key, "shop01", back, "0", "1", "100", "reg");
			Assert.Equal("https://www.ralvatec.com/selfservice/indirectRegister.action", Forms.Action(form));
			Assert.Equal("100", Forms.Fields(form)["pc_MinAmount"]);
			Assert.Equal(withMin, Forms.Fields(form)["hmac"]);
			// The QA register form goes to the QA host but signs the same values, so it shares
			// plain.
			form = QaBuyDiffluence.IndirectRegisterForm(MerId, Key, "shop01", back, "0", "1", "reg");
			Assert.Equal("http://qa.ralvatec.com/selfservice/indirectRegister.action", Forms.Action(form));
			Assert.Equal(back, Forms.Fields(form)["p8_Url"]);
			Assert.Equal(plain, Forms.Fields(form)["hmac"]);
			// The Chinese login name is gb2312-encoded, and its '+' becomes %2b rather than a
			// space.
			Assert.Contains("&p2_RemoteLoginName=%c3%c5%b5%ea%2b1&", QaBuyDiffluence.IndirectRegisterUrl(MerId, Key, "门店+1", back, "0", "1"));
			Assert.Equal("shop'01", Forms.Fields(BuyDiffluence.IndirectRegisterForm(MerId, Key, "shop'01", back, "0", "1", "reg"))["p2_RemoteLoginName"]);
			// Quotes in the login name and in the return URL must survive the form unchanged.
			Assert.Equal(back + "?a='1'", Forms.Fields(QaBuyDiffluence.IndirectRegisterForm(MerId, Key, "shop01", back + "?a='1'", "0", "1", "100", "reg"))["p8_Url"]);

			// Changing only the login name in the callback must make the same hmac fail.
			const string callback = "49bb4c5bb4526ad34ce15297e0c52a30";
			Assert.True(BuyDiffluence.VerifyCallbackIndirectRegister(MerId, Key, "IndirectRegister", "1", "shop01", "10012345678", callback));
			Assert.False(QaBuyDiffluence.VerifyCallbackIndirectRegister(MerId, Key, "IndirectRegister", "1", "shop02", "10012345678", callback));
		}

		[Fact]
		public void IndirectLoad_UrlAndForm()
		{
			const string hmac = "d8c5126c3f6cff8eb74278598659192f";
			// QaBuyDiffluence's load URL is expected on the production host, unlike its register
			// form, and the empty pd_FrpId is kept.
			Assert.Equal("https://www.ralvatec.com/app-merchant-proxy/controller.action?p0_Cmd=IndirectLoad&p1_MerId=10001126856"
				+ "&p2_Order=LOAD1&p3_Amt=5.00&pd_FrpId=&pe_TargetId=shop01&hmac=" + hmac,
				QaBuyDiffluence.IndirectLoadUrl(MerId, Key, "LOAD1", "5.00", "", "shop01"));
			string form = BuyDiffluence.IndirectLoadFrom(MerId, Key, "LOAD1", "5.00", "", "shop01", "load");
			Assert.Equal("https://www.ralvatec.com/app-merchant-proxy/controller.action", Forms.Action(form));
			Assert.Equal("shop01", Forms.Fields(form)["pe_TargetId"]);
			Assert.Equal(hmac, Forms.Fields(form)["hmac"]);
			// A different target id gives a different hmac, and the id is gb2312-encoded like the
			// login name above.
			Assert.EndsWith("&pe_TargetId=%c3%c5%b5%ea%2b1&hmac=9e41433524690d6ca7f725bece6a0ef2", BuyDiffluence.IndirectLoadUrl(MerId, Key, "LOAD1", "5.00", "", "门店+1"));
			Assert.Equal("shop'01", Forms.Fields(QaBuyDiffluence.IndirectLoadFrom(MerId, Key, "LOAD1", "5.00", "", "shop'01", "load"))["pe_TargetId"]);
		}

		[Fact]
		public void Ybt_InstallmentFormAndItsThreeCallbacks()
		{
			string form = Ybt.CreateForm(MerId, Key, "YBT001", "100.00", "10.00", "CNY", "http://shop.example/ybt", "1", "BUS01", "分期",
				"1", "month", "2026-12-01", "2027-11-30", "1.0", "r1", "r2", "ybt");
			Dictionary<string, string> fields = Forms.Fields(form);
			Assert.Equal("https://www.ralvatec.com/app-merchant-proxy/controller.action", Forms.Action(form));
			Assert.EndsWith("</form>", form);
			// The eighteen fields are p0_Cmd, hmac and the 16 arguments other than the key and the
			// form name.
			Assert.Equal(18, fields.Count);
			Assert.Equal("CustomMade", fields["p0_Cmd"]);
			Assert.Equal("a822350ae835e6c27a8eae052690db95", fields["hmac"]);
			Assert.Equal("Tom's", Forms.Fields(Ybt.CreateForm(MerId, Key, "YBT001", "100.00", "10.00", "CNY", "http://shop.example/ybt", "1", "BUS01", "Tom's",
				"1", "month", "2026-12-01", "2027-11-30", "1.0", "r1", "r2", "ybt"))["pb_BusName"]);

			// Ybt.VerifyCallback covers three callback shapes, taking 18, 12 and 16 arguments
			// here. In each pair the false case keeps the hmac and changes one value: the eleventh
			// argument, then the status, then the last date by one day.
			Assert.True(Ybt.VerifyCallback(MerId, Key, "CustomMade", "1", "100.00", "10.00", "YBT001", "BUS01", "分期", "B1", "1", "month",
				"2026-12-01", "2027-11-30", "ok", "r1", "r2", "2573f54764608d7b223896cfeed72d6c"));
			Assert.False(Ybt.VerifyCallback(MerId, Key, "CustomMade", "1", "100.00", "10.00", "YBT001", "BUS01", "分期", "B1", "2", "month",
				"2026-12-01", "2027-11-30", "ok", "r1", "r2", "2573f54764608d7b223896cfeed72d6c"));
			Assert.True(Ybt.VerifyCallback(MerId, Key, "CustomMade", "1", "BUS01", "分期", "B1", "SIGNED", "ok", "r1", "r2", "74b4137332f616b11cfad73c3d4cad5f"));
			Assert.False(Ybt.VerifyCallback(MerId, Key, "CustomMade", "1", "BUS01", "分期", "B1", "CANCELLED", "ok", "r1", "r2", "74b4137332f616b11cfad73c3d4cad5f"));
			Assert.True(Ybt.VerifyCallback(MerId, Key, "BUS01", "分期", "B1", "SIGNED", "1", "10.00", "1", "month", "2027-11-30", "2026-12-15",
				"ok", "r1", "r2", "7fba1c7ee862d63a4be9de513e6c3dc5"));
			Assert.False(Ybt.VerifyCallback(MerId, Key, "BUS01", "分期", "B1", "SIGNED", "1", "10.00", "1", "month", "2027-11-30", "2026-12-16",
				"ok", "r1", "r2", "7fba1c7ee862d63a4be9de513e6c3dc5"));
		}

		[Fact]
		public void YbtMobile_FormUrlAndTwoCallbacks()
		{
			const string hmac = "82694c2acd8d00ae9644993894bb3060";
			// The mobile request goes to its own path, and only the order and the return URL are
			// signed with the command and merchant id.
			Assert.Equal("https://www.ralvatec.com/app-merchant-proxy/node?p0_Cmd=CreateYbtMobile&p1_MerId=10001126856&p2_Order=MOB001"
				+ "&p8_Url=http%3a%2f%2fshop.example%2fmobile&hmac=" + hmac, YbtMobile.CreateUrl(MerId, Key, "MOB001", "http://shop.example/mobile"));
			string form = YbtMobile.CreateForm(MerId, Key, "MOB001", "http://shop.example/mobile", "mobile");
			Assert.Equal("https://www.ralvatec.com/app-merchant-proxy/node", Forms.Action(form));
			Assert.Equal(hmac, Forms.Fields(form)["hmac"]);
			Assert.Equal("http://shop.example/m?a='1'", Forms.Fields(YbtMobile.CreateForm(MerId, Key, "MOB001", "http://shop.example/m?a='1'", "mobile"))["p8_Url"]);

			// The 9-argument check covers the order-creation callback and the 13-argument one a
			// Buy callback. Changing the phone number or the U1 value must make either check fail.
			Assert.True(YbtMobile.VerifyCallback(MerId, Key, "CreateYbtMobileOrder", "1", "MOB001", "U1", "13800000000", "ok", "115599bcb6a23b7e3308251627118ec7"));
			Assert.False(YbtMobile.VerifyCallback(MerId, Key, "CreateYbtMobileOrder", "1", "MOB001", "U1", "13900000000", "ok", "115599bcb6a23b7e3308251627118ec7"));
			Assert.True(YbtMobile.VerifyCallback(MerId, Key, "Buy", "1", "TRX1", "0.01", "CNY", "pid", "MOB001", "U1", "mp", "1", "14c34dd2fa36a76aaaf3034e6c4467fa"));
			Assert.False(YbtMobile.VerifyCallback(MerId, Key, "Buy", "1", "TRX1", "0.01", "CNY", "pid", "MOB001", "U2", "mp", "1", "14c34dd2fa36a76aaaf3034e6c4467fa"));
		}
	}
}
