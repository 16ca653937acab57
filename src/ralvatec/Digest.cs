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
			return Convert.ToHexStringLower(HMACMD5.HashData(Encoding.UTF8.GetBytes(aKey), Encoding.UTF8.GetBytes(aValue)));
		}
	}
}
