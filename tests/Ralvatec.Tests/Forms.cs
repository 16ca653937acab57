using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;

namespace com.ralvatec.Tests
{
	/// <summary>
	/// Reads the action and the hidden fields of a form the SDK builds, as a browser would.
	/// </summary>
	public static class Forms
	{
		public static string Action(string form)
		{
			return Regex.Match(form, "action='([^']*)'").Groups[1].Value;
		}

		public static Dictionary<string, string> Fields(string form)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>();
			// HtmlAttributeEncode turns ' into an entity, so [^']* spans a whole value. A repeated
			// field name makes Add throw.
			foreach (Match m in Regex.Matches(form, "<input type='hidden' name='([^']*)' value='([^']*)'>"))
				fields.Add(m.Groups[1].Value, HttpUtility.HtmlDecode(m.Groups[2].Value));
			return fields;
		}
	}
}
