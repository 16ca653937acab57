using System;

namespace com.ralvatec
{
	/// <summary>
	/// Reads one field of the gateway's reply, made of name=value pairs separated by &amp; or line breaks.
	/// </summary>
	public class FormatQueryString
	{
		public static String GetQueryString(String name, String text)
		{
			foreach (String pair in text.Split('&', '\r', '\n'))
			{
				if (pair.StartsWith(name + "="))
					return pair.Substring(name.Length + 1);
			}
			return "";
		}
	}
}
