/*
 * Holds four strings of a store-registration reply, set from the matching constructor arguments;
 * tests expect a non-empty ReturnMerid with code "1" and a non-empty ReturnErrorMsg with code "0".
 */
namespace com.ralvatec
{
	/// <summary>
	/// Summary description for BuyDiffluenceRegistMerchantResult.
	/// </summary>
	public class BuyDiffluenceRegistMerchantResult
	{
		public string ReturnCode;
		public string ReturnMerid;
		public string ReturnErrorMsg;
		public string ReturnAllPara;

		public BuyDiffluenceRegistMerchantResult(string returnCode,string returnMerid,string returnErrorMsg,string returnAllPara)
		{
			ReturnCode=returnCode;
			ReturnMerid=returnMerid;
			ReturnErrorMsg=returnErrorMsg;
			ReturnAllPara=returnAllPara;
		}
	}
}
