using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;
using com.ralvatec.stubs;

namespace com.ralvatec.Tests
{
	/// <summary>
	/// Starts the gateway's stand-in on a free loopback port and points the SDK at it through RALVATEC_GATEWAY.
	/// </summary>
	public class GatewayFixture
	{
		public const string Key = "gatewaykey";

		public GatewayFixture()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			new Gateway(port, Key).Start();
			Environment.SetEnvironmentVariable("RALVATEC_GATEWAY", "http://127.0.0.1:" + port);
		}

		/// <summary>Sends a payment URL the SDK built, as a browser following it would.</summary>
		public static string Follow(string url)
		{
			return new HttpUtils().SendRequest(url, "");
		}

		/// <summary>Posts a form the SDK built, its fields encoded in gb2312 as a browser would.</summary>
		public static string Submit(string form)
		{
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, string> field in Forms.Fields(form))
				pairs.Add(field.Key + "=" + HttpUtility.UrlEncode(field.Value, Encoding.GetEncoding("gb2312")));
			return new HttpUtils().SendRequest(Forms.Action(form), string.Join("&", pairs));
		}

		public static string Unique(string prefix)
		{
			// Takes 10 hex digits of a GUID; for example, Unique("ord") gives 13 characters.
			return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
		}
	}
}
