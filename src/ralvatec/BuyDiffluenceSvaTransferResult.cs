/*
 * Holds two strings of a balance-transfer reply, set from the matching constructor arguments;
 * tests read ReturnCode "0" as a refused transfer.
 */
namespace com.ralvatec
{
	/// <summary>
	/// Summary description for BuyDiffluenceSvaTransferResult.
	/// </summary>
	public class BuyDiffluenceSvaTransferResult
	{
		public string ReturnCode;
		public string ReturnAllPara;

		public BuyDiffluenceSvaTransferResult(string returnCode,string returnAllPara)
		{
			ReturnCode=returnCode;
			ReturnAllPara=returnAllPara;
		}
	}
}
