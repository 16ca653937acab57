/*
 * Runs the SDK's server calls end to end against the local gateway that GatewayFixture starts, and
 * reads each reply with FormatQueryString. xUnit shares one fixture across the class, so all tests
 * reach one gateway and its in-memory accounts, orders and bargains. Each test still gets its own
 * merId, because xUnit builds the class anew for every test. Tests place an order first and then
 * chain calls, so the balances they check depend on the order of the steps.
 */
using Xunit;
using static com.ralvatec.Tests.GatewayFixture;

namespace com.ralvatec.Tests
{
	/// <summary>
	/// Server-to-server calls, against the gateway's stand-in (stubs/Gateway).
	/// </summary>
	public class ServerCallTests : IClassFixture<GatewayFixture>
	{
		const string Callback = "http://shop.example/callback";
		/// <summary>
		/// Unique per test; the gateway opens this account on its first order, so its balance and
		/// frozen funds start at 0.00.
		/// </summary>
		readonly string merId = Unique("M");

		/// <summary>
		/// Follow posts an empty body, so every field travels in the query string. The text values
		/// mix Chinese, spaces and '+', so a gb2312 encoding error makes the gateway's recomputed
		/// hmac differ and r1_Code come back as "0".
		/// </summary>
		string Buy(string order, string amount)
		{
			string reply = Follow(BuyDiffluence.CreateUrl(merId, Key, order, amount, "CNY", "手机 1+1", Callback, "m+p", "", "", "小票 a+b", "1", "0"));
			Assert.Equal("1", FormatQueryString.GetQueryString("r1_Code", reply));
			return FormatQueryString.GetQueryString("r2_TrxId", reply);
		}

		[Fact]
		public void QueryOrder_ByOrderOrTrxId_ReturnsThePaidOrder()
		{
			string order = Unique("O");
			string trxId = Buy(order, "10.00");

			// An empty trx id makes the gateway match by order id, and the stored fields must come
			// back exactly as they were sent.
			BuyDiffluenceQueryOrderResult result = BuyDiffluence.QueryOrder(merId, Key, order, "");
			// The gateway prints the refunded total with two decimals, while it echoes the amount
			// as the text that was sent.
			Assert.Equal(new[] { "1", trxId, "10.00", "CNY", "手机 1+1", order, "小票 a+b", "m+p", "0", "0.00" },
				new[] { result.ReturnCode, result.ReturnTrxId, result.ReturnAmt, result.ReturnCur, result.ReturnPid, result.ReturnOrder,
					result.ReturnDetails, result.ReturnMP, result.ReturnRefCount, result.ReturnRefAmount });
			Assert.Equal(order, BuyDiffluence.QueryOrder(merId, Key, "", trxId).ReturnOrder);
		}

		[Fact]
		public void PaymentConfirm_MovesFrozenFundsToBalanceOnce()
		{
			string trxId = Buy(Unique("O"), "10.00");
			BuyDiffluenceQueryBalanceResult balance = BuyDiffluence.QueryBalance(merId, Key, merId);
			Assert.Equal(new[] { "1", "0.00", "10.00" }, new[] { balance.ReturnCode, balance.ReturnBlance, balance.ReturnFrozen });

			// Confirm moves the amount less refunds, 10.00 − 0, from frozen funds to balance.
			Assert.Equal("1", BuyDiffluence.PaymentConfirm(merId, Key, trxId).ReturnCode);
			balance = BuyDiffluence.QueryBalance(merId, Key, merId);
			Assert.Equal(new[] { "10.00", "0.00" }, new[] { balance.ReturnBlance, balance.ReturnFrozen });
			// Confirming the same trx id again is refused.
			Assert.Equal("0", BuyDiffluence.PaymentConfirm(merId, Key, trxId).ReturnCode);
		}

		[Fact]
		public void RefundAndRefundExt_AreCountedOnTheOrder()
		{
			string order = Unique("O");
			string reply = Submit(BuyDiffluence.CreateForm(merId, Key, order, "10.00", "CNY", "pid", Callback, "mp", "", "", "details", "1", "0", "0.10", "0.20", "buy"));
			string trxId = FormatQueryString.GetQueryString("r2_TrxId", reply);

			// Before confirmation a refund comes out of frozen funds, leaving 7.00 frozen, so
			// confirm moves only 7.00. After confirmation RefundExt takes 2.00 from balance: 7.00
			// − 2.00 = 5.00.
			Assert.Equal("1", BuyDiffluence.Refund(merId, Key, trxId, "退货 a&b", "x+y", "3.00").ReturnCode);
			Assert.Equal("1", BuyDiffluence.PaymentConfirm(merId, Key, trxId).ReturnCode);
			Assert.Equal("1", BuyDiffluence.RefundExt(merId, Key, trxId, "退货 a&b", "x+y", "2.00").ReturnCode);

			BuyDiffluenceQueryOrderResult result = BuyDiffluence.QueryOrder(merId, Key, order, "");
			// Two refunds are counted, totalling 3.00 + 2.00 = 5.00.
			Assert.Equal(new[] { "2", "5.00" }, new[] { result.ReturnRefCount, result.ReturnRefAmount });
			BuyDiffluenceQueryBalanceResult balance = BuyDiffluence.QueryBalance(merId, Key, merId);
			Assert.Equal(new[] { "5.00", "0.00" }, new[] { balance.ReturnBlance, balance.ReturnFrozen });
		}

		[Fact]
		public void CreateRegistMerchant_OpensAStoreInEachFormAndSetDepositSetsItsMinimum()
		{
			// The '+' in the first login name must survive encoding, so that SetDeposit and the
			// repeated registration find the same account.
			string first = Unique("shop+"), second = Unique("shop"), third = Unique("shop");
			// The three registrations use the 9-, 11- and 13-argument overloads.
			BuyDiffluenceRegistMerchantResult result = BuyDiffluence.CreateRegistMerchant(merId, Key, first, "p&w+1%", "张三", "三店", "a+1@shop.example", "010-1", "138");
			Assert.Equal("1", result.ReturnCode);
			Assert.NotEqual("", result.ReturnMerid);
			Assert.Equal("1", BuyDiffluence.CreateRegistMerchant(merId, Key, second, "p&w", "李四", "四店", "b+1@shop.example", "010-2", "139", "问题", "答案").ReturnCode);
			Assert.Equal("1", BuyDiffluence.CreateRegistMerchant(merId, Key, third, "p&w", "王五", "五店", "c+1@shop.example", "010-3", "137", "q", "a", "1", "100").ReturnCode);
			// The gateway finds a store by its returned merchant id as well as by its login name.
			Assert.Equal("0.00", BuyDiffluence.QueryBalance(merId, Key, result.ReturnMerid).ReturnBlance);

			BuyDiffluenceSetMinAmountResult deposit = BuyDiffluence.SetDeposit(merId, Key, first, "50");
			Assert.Equal(new[] { "SetMinAmount", "1" }, new[] { deposit.ReturnCmd, deposit.ReturnCode });

			// Registering the same login name again is refused with a message.
			result = BuyDiffluence.CreateRegistMerchant(merId, Key, first, "pw", "张三", "三店", "a@shop.example", "010-1", "138");
			Assert.Equal("0", result.ReturnCode);
			Assert.NotEqual("", result.ReturnErrorMsg);
		}

		[Fact]
		public void SvaTransfer_MovesLoadedBalanceBetweenStores()
		{
			string source = Unique("shop"), target = Unique("shop");
			BuyDiffluence.CreateRegistMerchant(merId, Key, source, "pw", "甲", "甲", "a@shop.example", "", "");
			BuyDiffluence.CreateRegistMerchant(merId, Key, target, "pw", "乙", "乙", "b@shop.example", "", "");
			Assert.Equal("1", FormatQueryString.GetQueryString("r1_Code", Follow(BuyDiffluence.IndirectLoadUrl(merId, Key, Unique("L"), "20.00", "", source))));

			// SvaTransfer takes the target before the source; moving 5.00 of the loaded 20.00
			// leaves 15.00 at the source.
			Assert.Equal("1", BuyDiffluence.SvaTransfer(merId, Key, Unique("T"), "5.00", target, source).ReturnCode);
			Assert.Equal("15.00", BuyDiffluence.QueryBalance(merId, Key, source).ReturnBlance);
			Assert.Equal("5.00", BuyDiffluence.QueryBalance(merId, Key, target).ReturnBlance);
		}

		[Fact]
		public void QaBuyDiffluence_OrderCalls()
		{
			string order = Unique("O");
			// Submit posts through HttpUtils, whose RALVATEC_GATEWAY override swaps the QA host
			// for the local gateway.
			string trxId = FormatQueryString.GetQueryString("r2_TrxId",
				Submit(QaBuyDiffluence.CreateForm(merId, Key, order, "8.00", "CNY", "pid", Callback, "mp", "", "", "details", "1", "0", "buy")));

			BuyDiffluenceQueryOrderResult result = QaBuyDiffluence.QueryOrder(merId, Key, order, "");
			Assert.Equal(new[] { "1", trxId, "8.00" }, new[] { result.ReturnCode, result.ReturnTrxId, result.ReturnAmt });
			// These are the same steps on an 8.00 order. 1.00 is refunded from frozen funds, 7.00
			// is confirmed into balance, and 2.00 is refunded from balance, leaving a 5.00 balance
			// and 3.00 refunded.
			Assert.Equal("1", QaBuyDiffluence.Refund(merId, Key, trxId, "退货 a&b", "x+y", "1.00").ReturnCode);
			Assert.Equal("1", QaBuyDiffluence.PaymentConfirm(merId, Key, trxId).ReturnCode);
			Assert.Equal("1", QaBuyDiffluence.RefundExt(merId, Key, trxId, "退货 a&b", "x+y", "2.00").ReturnCode);
			Assert.Equal("3.00", QaBuyDiffluence.QueryOrder(merId, Key, "", trxId).ReturnRefAmount);
			BuyDiffluenceQueryBalanceResult balance = QaBuyDiffluence.QueryBalance(merId, Key, merId);
			Assert.Equal(new[] { "1", "5.00", "0.00" }, new[] { balance.ReturnCode, balance.ReturnBlance, balance.ReturnFrozen });
		}

		[Fact]
		public void QaBuyDiffluence_StoreCalls()
		{
			string first = Unique("shop+");
			BuyDiffluenceRegistMerchantResult result = QaBuyDiffluence.CreateRegistMerchant(merId, Key, first, "p&w+1%", "张三", "三店", "a+1@shop.example", "010-1", "138");
			Assert.Equal("1", result.ReturnCode);
			Assert.NotEqual("", result.ReturnMerid);
			Assert.Equal("1", QaBuyDiffluence.CreateRegistMerchant(merId, Key, Unique("shop"), "p&w", "李四", "四店", "b+1@shop.example", "", "", "问题", "答案").ReturnCode);
			Assert.Equal("1", QaBuyDiffluence.CreateRegistMerchant(merId, Key, Unique("shop"), "p&w", "王五", "五店", "c+1@shop.example", "", "", "q", "a", "1", "100").ReturnCode);
			Assert.Equal("1", QaBuyDiffluence.SetDeposit(merId, Key, first, "50").ReturnCode);
		}

		[Fact]
		public void Ybt_BargainStatusAndCancelOperation()
		{
			string reply = Submit(Ybt.CreateForm(merId, Key, Unique("Y"), "100.00", "10.00", "CNY", Callback, "1", "BUS01", "分期付款",
				"1", "month", "2026-12-01", "2027-11-30", "1.0", "r+1", "r2", "ybt"));
			// The bargain number is digits only, so the gateway's URL encoding leaves it unchanged
			// and it can be sent back as it is.
			string bargain = FormatQueryString.GetQueryString("rb_BargainNum", reply);

			YbtBargainStatusResult status = Ybt.QueryBargainStatus(merId, Key, bargain, "1.0", "r+1", "r2");
			Assert.Equal(new[] { "1", "BUS01", "分期付款", bargain, "SIGNED" },
				new[] { status.ReturnCode, status.ReturnBusNum, status.ReturnBusName, status.ReturnBargainNum, status.ReturnBargainNumStatus });
			// Cancelling changes the bargain the gateway keeps, so the status query that follows
			// also reads CANCELLED.
			YbtCancelOperationResult cancel = Ybt.CancelOperation(merId, Key, bargain, "1.0", "r+1", "r2");
			Assert.Equal(new[] { "1", "CANCELLED" }, new[] { cancel.ReturnCode, cancel.ReturnBargainNumStatus });
			Assert.Equal("CANCELLED", Ybt.QueryBargainStatus(merId, Key, bargain, "1.0", "r+1", "r2").ReturnBargainNumStatus);
		}

		[Fact]
		public void YbtMobile_CreateYbtMobile_RecordsTheOrder()
		{
			string order = Unique("MO");
			// The gateway records this as an ordinary order under merId, so
			// BuyDiffluence.QueryOrder by the returned trx id finds it.
			YbtMobileCreateYbtMobileOrderResult result = YbtMobile.CreateYbtMobile(merId, Key, Callback, order, "0.50", "手机充值", "一百元", "13800000000");
			Assert.Equal(new[] { "1", "0.50", order, "13800000000" },
				new[] { result.ReturnCode, result.ReturnAmt, result.ReturnOrder, result.ReturnPayerMobile });
			Assert.Equal("手机充值", BuyDiffluence.QueryOrder(merId, Key, "", result.ReturnTrxId).ReturnPid);
		}

		[Fact]
		public void ServerCalls_FailOnWrongKeyUnknownOrderRefundPastPaidAndShortBalance()
		{
			string trxId = Buy(Unique("O"), "1.00");
			// A wrong key makes the gateway's recomputed hmac differ, so the call gets code "0".
			Assert.Equal("0", BuyDiffluence.QueryBalance(merId, "wrongkey", merId).ReturnCode);
			Assert.Equal("0", BuyDiffluence.QueryOrder(merId, Key, Unique("O"), "").ReturnCode);

			// 0.60 of the 1.00 order is refunded. Another 0.60 would total 1.20, more than was
			// paid, so RefundExt is refused.
			Assert.Equal("1", BuyDiffluence.Refund(merId, Key, trxId, "desc", "details", "0.60").ReturnCode);
			BuyDiffluenceRefundResult refund = BuyDiffluence.RefundExt(merId, Key, trxId, "desc", "details", "0.60");
			Assert.Equal("0", refund.ReturnCode);
			Assert.NotEqual("", refund.ReturnErrorMsg);

			string source = Unique("shop"), target = Unique("shop");
			BuyDiffluence.CreateRegistMerchant(merId, Key, source, "pw", "甲", "甲", "a@shop.example", "", "");
			BuyDiffluence.CreateRegistMerchant(merId, Key, target, "pw", "乙", "乙", "b@shop.example", "", "");
			// Neither new store holds any balance, so moving 1.00 is refused.
			Assert.Equal("0", BuyDiffluence.SvaTransfer(merId, Key, Unique("T"), "1.00", target, source).ReturnCode);
		}
	}
}
