/*
 * Holds the fields of an indirect-register reply as plain strings: merchant id, command, return
 * code, agent user name and agent customer number, each set once by the constructor.
 */
namespace com.ralvatec
{
	/// <summary>
	/// Summary description for BuyDiffluenceIndirectRegisterResult.
	/// </summary>
	public class BuyDiffluenceIndirectRegisterResult
	{
		public string ReturnMerid;
		public string ReturnCmd;
		public string ReturnCode;
		public string ReturnAgentUserName;
		public string ReturnAgentCustomerNumber;


		public BuyDiffluenceIndirectRegisterResult(string returnMerid,string returnCmd,string returnCode,
			string returnAgentUserName,string returnAgentCustomerNumber)
		{
			ReturnMerid=returnMerid;
			ReturnCmd=returnCmd;
			ReturnCode=returnCode;
			ReturnAgentUserName=returnAgentUserName;
			ReturnAgentCustomerNumber=returnAgentCustomerNumber;
		}


	}
}
