using System;
using System.Security.Cryptography;
using System.Text;

namespace com.ralvatec
{
	/// <summary>
	/// 签名：HMAC-MD5 of the UTF-8 bytes of a value, keyed with the merchant's key, as 32 lowercase hex digits.
	/// </summary>
	public class Digest
	{
		static Digest()
		{
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		}

		public String HmacSign(String aValue, String aKey)
		{
			using (HMACMD5 hmac = new HMACMD5(Encoding.UTF8.GetBytes(aKey)))
			{
				return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(aValue))).ToLowerInvariant();
			}
		}
	}
}
