// Stand-in for the ralvatec payment gateway, which cannot be reached here: it keeps accounts, orders and
// installment bargains in memory and answers the SDK's requests from what they carry. Not the real gateway.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

namespace com.ralvatec.stubs
{
	/// <summary>
	/// dotnet run --project stubs/Gateway -- PORT KEY: listens on http://127.0.0.1:PORT/ whatever the path;
	/// every request must be signed with KEY over its values in the order they were sent.
	/// </summary>
	public class Gateway
	{
		class Account { public String LoginName, MerId, MinAmount; public decimal Balance, Frozen; }
		class Order { public String MerId, TrxId, OrderId, Amt, Cur, Pid, MP, Details; public decimal Refunded; public int RefCount; public bool Confirmed; }
		class Bargain { public String Num, BusNum, BusName, Status; }

		private static readonly Encoding gb2312;
		private readonly HttpListener listener = new HttpListener();
		private readonly String key;
		private readonly List<Account> accounts = new List<Account>();
		private readonly List<Order> orders = new List<Order>();
		private readonly List<Bargain> bargains = new List<Bargain>();
		private long lastId = 10000000000;
		private Dictionary<String, String> p = new Dictionary<String, String>();

		static Gateway()
		{
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
			gb2312 = Encoding.GetEncoding("gb2312");
		}

		public Gateway(int port, String key)
		{
			this.key = key;
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		}

		public static void Main(String[] args)
		{
			new Gateway(int.Parse(args[0]), args[1]).Start();
			Console.WriteLine("ralvatec gateway stand-in listening on http://127.0.0.1:" + args[0] + "/");
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start()
		{
			listener.Start();
			new Thread(() =>
			{
				while (true)
				{
					HttpListenerContext context = listener.GetContext();
					String reply;
					lock (this)
					{
						try { reply = Answer(context.Request); }
						catch (Exception e) { reply = Fail(e.Message); }
					}
					context.Response.ContentType = "text/plain; charset=gb2312";
					context.Response.OutputStream.Write(gb2312.GetBytes(reply));
					context.Response.Close();
				}
			}) { IsBackground = true }.Start();
		}

		/// <summary>The fields of the query string and the form body, in the order they were sent.</summary>
		private static List<KeyValuePair<String, String>> Read(HttpListenerRequest request)
		{
			String text = request.RawUrl.Contains('?') ? request.RawUrl.Substring(request.RawUrl.IndexOf('?') + 1) : "";
			using (StreamReader reader = new StreamReader(request.InputStream, gb2312))
				text += "&" + reader.ReadToEnd();
			List<KeyValuePair<String, String>> fields = new List<KeyValuePair<String, String>>();
			foreach (String pair in text.Split('&'))
			{
				int i = pair.IndexOf('=');
				if (i > 0)
					fields.Add(new KeyValuePair<String, String>(pair.Substring(0, i), HttpUtility.UrlDecode(pair.Substring(i + 1), gb2312)));
			}
			return fields;
		}

		private String Answer(HttpListenerRequest request)
		{
			p = new Dictionary<String, String>();
			String source = "", hmac = "";
			foreach (KeyValuePair<String, String> field in Read(request))
			{
				if (field.Key == "hmac")
					hmac = field.Value;
				else
					source += field.Value;
				p[field.Key] = field.Value;
			}
			if (hmac != Convert.ToHexStringLower(HMACMD5.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(source))))
				return Fail("hmac is wrong");

			switch (V("p0_Cmd"))
			{
				case "Buy":
				case "CreateYbtMobileOrder":
				{
					Order o = new Order { MerId = V("p1_MerId"), TrxId = NewId(), OrderId = V("p2_Order"), Amt = V("p3_Amt"),
						Cur = V("p4_Cur"), Pid = V("p5_Pid"), MP = V("p7_MP"), Details = V("pa_Details") };
					orders.Add(o);
					Own(o.MerId).Frozen += Amount(o.Amt);
					if (V("p0_Cmd") == "Buy")
						return Ok("r2_TrxId", o.TrxId, "r6_Order", o.OrderId);
					return Ok("r2_TrxId", o.TrxId, "r3_Amt", o.Amt, "r6_Order", o.OrderId,
						"rp_PayerMobile", V("pe_BuyerTel"), "rq_ReturnMsg", "success");
				}
				case "PaymentConfirm":
				{
					Order o = FindOrder();
					if (o == null)
						return Fail("unknown trx id");
					if (o.Confirmed)
						return Fail("already confirmed");
					Account a = Own(o.MerId);
					decimal left = Amount(o.Amt) - o.Refunded;
					a.Frozen -= left;
					a.Balance += left;
					o.Confirmed = true;
					return Ok();
				}
				case "Refund":
				case "RefundExt":
				{
					Order o = FindOrder();
					if (o == null)
						return Fail("unknown trx id");
					decimal amount = Amount(V("p5_Amt"));
					Account a = Own(o.MerId);
					if (amount <= 0 || o.Refunded + amount > Amount(o.Amt) || (o.Confirmed && a.Balance < amount))
						return Fail("refund amount exceeds what was paid");
					if (o.Confirmed)
						a.Balance -= amount;
					else
						a.Frozen -= amount;
					o.Refunded += amount;
					o.RefCount++;
					return Ok();
				}
				case "QueryOrder":
				{
					Order o = FindOrder();
					if (o == null)
						return Fail("unknown order");
					return Ok("r2_TrxId", o.TrxId, "r3_Amt", o.Amt, "r4_Cur", o.Cur, "r5_Pid", o.Pid, "r6_Order", o.OrderId,
						"r7_Details", o.Details, "r8_MP", o.MP, "r9_refCount", o.RefCount.ToString(), "ra_refAmount", Text(o.Refunded));
				}
				case "RegistMerchant":
				{
					if (Find(V("p2_LoginName")) != null)
						return Fail("login name is taken");
					Account a = new Account { LoginName = V("p2_LoginName"), MerId = NewId(), MinAmount = V("pc_MinAmount") };
					accounts.Add(a);
					return Ok("r2_MerId", a.MerId);
				}
				case "SetMinAmount":
				{
					Account a = Find(V("p2_LoginName"));
					if (a == null)
						return Fail("unknown account");
					a.MinAmount = V("pc_MinAmount");
					return Ok();
				}
				case "QueryBalance":
				{
					Account a = Find(V("p2_TargetId"));
					if (a == null)
						return Fail("unknown account");
					return Ok("r2_Blance", Text(a.Balance), "r3_Frozen", Text(a.Frozen));
				}
				case "IndirectLoad":
				{
					Account a = Find(V("pe_TargetId"));
					if (a == null)
						return Fail("unknown account");
					a.Balance += Amount(V("p3_Amt"));
					return Ok();
				}
				case "SvaTransfer":
				{
					Account from = Find(V("p5_SourceName")), to = Find(V("p4_TargetName"));
					decimal amount = Amount(V("p3_Amt"));
					if (from == null || to == null)
						return Fail("unknown account");
					if (amount <= 0 || from.Balance < amount)
						return Fail("balance is short");
					from.Balance -= amount;
					to.Balance += amount;
					return Ok();
				}
				case "CustomMade":
				{
					Bargain b = new Bargain { Num = NewId(), BusNum = V("pb_BusNum"), BusName = V("pb_BusName"), Status = "SIGNED" };
					bargains.Add(b);
					return Reply(b);
				}
				case "BargainStatus":
				case "CancelOperation":
				{
					Bargain b = bargains.Find(x => x.Num == V("pb_BargainNum"));
					if (b == null)
						return Fail("unknown bargain");
					if (V("p0_Cmd") == "CancelOperation")
						b.Status = "CANCELLED";
					return Reply(b);
				}
				default:
					return Ok();
			}
		}

		private String V(String name)
		{
			return p.TryGetValue(name, out String value) ? value : "";
		}

		private String NewId()
		{
			return (++lastId).ToString();
		}

		private static decimal Amount(String text)
		{
			return decimal.Parse(text, CultureInfo.InvariantCulture);
		}

		private static String Text(decimal amount)
		{
			return amount.ToString("0.00", CultureInfo.InvariantCulture);
		}

		private Account Find(String id)
		{
			return accounts.Find(a => a.LoginName == id || a.MerId == id);
		}

		/// <summary>The account of the merchant that sends the request, opened on its first order.</summary>
		private Account Own(String merId)
		{
			Account a = Find(merId);
			if (a == null)
				accounts.Add(a = new Account { MerId = merId });
			return a;
		}

		/// <summary>The sending merchant's order named by p2_TrxId, or by p2_Order when no trx id is sent.</summary>
		private Order FindOrder()
		{
			String trxId = V("p2_TrxId");
			return orders.Find(o => o.MerId == V("p1_MerId") && (trxId != "" ? o.TrxId == trxId : o.OrderId == V("p2_Order")));
		}

		private String Reply(Bargain b)
		{
			return Ok("rb_BusNum", HttpUtility.UrlEncode(b.BusNum, gb2312), "rb_BusName", HttpUtility.UrlEncode(b.BusName, gb2312),
				"rb_BargainNum", HttpUtility.UrlEncode(b.Num, gb2312), "rs_BargainNumStatus", b.Status);
		}

		private String Ok(params String[] pairs)
		{
			String reply = "r0_Cmd=" + V("p0_Cmd") + "&r1_Code=1";
			for (int i = 0; i < pairs.Length; i += 2)
				reply += "&" + pairs[i] + "=" + pairs[i + 1];
			return reply;
		}

		private String Fail(String why)
		{
			return "r0_Cmd=" + V("p0_Cmd") + "&r1_Code=0&errorMsg=" + why + "&rq_ReturnMsg=" + why;
		}
	}
}
