/*
 * Builds a payment URL, registers a store under a new login name, then queries that same login's
 * balance. The merchant id and key from the command line are passed to every call.
 */
using System;

namespace com.ralvatec.Example
{
	/// <summary>
	/// The README's example: dotnet run --project example -- MERID KEY
	/// </summary>
	public class Program
	{
		public static void Main(String[] args)
		{
			// With fewer than two arguments this throws IndexOutOfRangeException before any
			// request is made.
			String merchantId = args[0], keyValue = args[1];

			Console.WriteLine("Buy payment URL: " + BuyDiffluence.CreateUrl(merchantId, keyValue, "ORDER" + DateTime.Now.Ticks, "0.01", "CNY",
				"book", "http://localhost/callback", "", "", "", "", "1", "0"));

			// The Ticks suffix gives each run a fresh login name.
			String loginName = "store" + DateTime.Now.Ticks;
			BuyDiffluenceRegistMerchantResult store = BuyDiffluence.CreateRegistMerchant(merchantId, keyValue, loginName, "secret",
				"示例门店", "门店", "store@localhost", "010-00000000", "13800000000");
			Console.WriteLine("RegistMerchant " + loginName + ": code " + store.ReturnCode + ", merchant id " + store.ReturnMerid + " " + store.ReturnErrorMsg);

			BuyDiffluenceQueryBalanceResult balance = BuyDiffluence.QueryBalance(merchantId, keyValue, loginName);
			Console.WriteLine("QueryBalance: code " + balance.ReturnCode + ", balance " + balance.ReturnBlance + ", frozen " + balance.ReturnFrozen);
		}
	}
}
