/*
 * Pairs the r1_Code text from a PaymentConfirm reply with the full signed request string that
 * produced it.
 */
namespace com.ralvatec
{
	/// <summary>
	/// Summary description for BuyDiffluencePaymentConfirmResult.
	/// </summary>
	public class BuyDiffluencePaymentConfirmResult
	{
		public string ReturnCode;
		public string ReturnAllPara;

		public BuyDiffluencePaymentConfirmResult(string returnCode,string returnAllPara)
		{
			ReturnCode=returnCode;
			ReturnAllPara=returnAllPara;
		}
	}
}
