using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace com.ralvatec
{
	/// <summary>
	/// Posts a form-encoded request to the gateway and returns its reply, both in gb2312.
	/// When RALVATEC_GATEWAY is set (e.g. http://127.0.0.1:8090), it replaces the scheme, host and port of the url.
	/// </summary>
	public class HttpUtils
	{
		private static readonly HttpClient client = new HttpClient();

		public String SendRequest(String url, String param)
		{
			String gateway = Environment.GetEnvironmentVariable("RALVATEC_GATEWAY");
			if (!String.IsNullOrEmpty(gateway))
				url = gateway.TrimEnd('/') + url.Substring(url.IndexOf('/', url.IndexOf("://") + 3));

			Encoding gb2312 = Encoding.GetEncoding("gb2312");
			ByteArrayContent content = new ByteArrayContent(gb2312.GetBytes(param));
			content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
			HttpResponseMessage response = client.PostAsync(url, content).GetAwaiter().GetResult();
			return gb2312.GetString(response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
		}
	}
}
