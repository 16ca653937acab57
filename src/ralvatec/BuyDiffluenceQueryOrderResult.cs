/*
 * Carries the answer to an order query as eleven strings, each set from the constructor argument
 * of the same name. Nothing is parsed or checked here, so amounts and counts stay text:
 * ServerCallTests compare ReturnAmt with "10.00", ReturnRefCount with "0" and ReturnRefAmount with
 * "0.00".
 */
namespace com.ralvatec
{
	/// <summary>
	/// Summary description for BuyDiffluenceQueryOrderResult.
	/// </summary>
	public class BuyDiffluenceQueryOrderResult
	{
		public string ReturnCode;
		public string ReturnTrxId;
		public string ReturnAmt;
		public string ReturnCur;
		public string ReturnPid;
		public string ReturnOrder;
		public string ReturnDetails;
		public string ReturnMP;
		public string ReturnRefCount;
		public string ReturnRefAmount;
		public string ReturnAllPara;

		public BuyDiffluenceQueryOrderResult(string returnCode,string returnTrxId,string returnAmt,string returnCur,string returnPid,string returnOrder,string returnDetails,string returnMP,string returnRefCount,string returnRefAmount,string returnAllPara)
		{
			ReturnCode=returnCode;
			ReturnTrxId=returnTrxId;
			ReturnAmt=returnAmt;
			ReturnCur=returnCur;
			ReturnPid=returnPid;
			ReturnOrder=returnOrder;
			ReturnDetails=returnDetails;
			ReturnMP=returnMP;
			ReturnRefCount=returnRefCount;
			ReturnRefAmount=returnRefAmount;
			ReturnAllPara=returnAllPara;
		}
	}
}
