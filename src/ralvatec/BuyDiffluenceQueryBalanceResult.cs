/*
 * Carries the code, balance and frozen values QueryBalance reads from the reply, all as unparsed
 * strings, plus the signed request string that was sent.
 */
namespace com.ralvatec
{
	/// <summary>
	/// Summary description for BuyDiffluenceQueryBalanceResult.
	/// </summary>
	public class BuyDiffluenceQueryBalanceResult
	{
		public string ReturnCode;
		/// <summary>
		/// Named after the r2_Blance reply key it is filled from.
		/// </summary>
		public string ReturnBlance;
		public string ReturnFrozen;
		public string ReturnAllPara;

		public BuyDiffluenceQueryBalanceResult(string returnCode,string returnBlance,string returnFrozen,string returnAllPara)
		{
			ReturnCode=returnCode;
			ReturnBlance=returnBlance;
			ReturnFrozen=returnFrozen;
			ReturnAllPara=returnAllPara;
		}
	}
}
