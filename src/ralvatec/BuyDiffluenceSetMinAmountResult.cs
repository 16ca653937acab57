/*
 * Holds four strings of a minimum-amount reply, set from the matching constructor arguments; after
 * SetDeposit the tests expect ReturnCmd "SetMinAmount" and ReturnCode "1".
 */
namespace com.ralvatec
{
	/// <summary>
	/// Summary description for BuyDiffluenceSetMinAmountResult.
	/// </summary>
	public class BuyDiffluenceSetMinAmountResult
	{
		public string ReturnCmd;
		public string ReturnCode;
		public string ReturnErrorMsg;
		public string ReturnAllPara;

		public BuyDiffluenceSetMinAmountResult(string returnCmd,string returnCode,string returnErrorMsg,string returnAllPara)
		{
			ReturnCmd=returnCmd;
			ReturnCode=returnCode;
			ReturnErrorMsg=returnErrorMsg;
			ReturnAllPara=returnAllPara;
		}
	}
}
