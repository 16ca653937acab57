/*
 * Holds three strings of a refund reply, set from the matching constructor arguments; tests take
 * ReturnCode "1" as accepted and "0" as refused.
 */
namespace com.ralvatec
{
	/// <summary>
	/// Summary description for BuyDiffluenceRefundResult.
	/// </summary>
	public class BuyDiffluenceRefundResult
	{
		public string ReturnCode;
		public string ReturnErrorMsg;
		public string ReturnAllPara;

		public BuyDiffluenceRefundResult(string returnCode,string returnErrorMsg,string returnAllPara)
		{
			ReturnCode=returnCode;
			ReturnErrorMsg=returnErrorMsg;
			ReturnAllPara=returnAllPara;
		}
	}
}
