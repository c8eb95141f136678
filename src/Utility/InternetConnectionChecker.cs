/*
 * Tests whether one host can be reached. One way is an HTTP HEAD request, which blocks and returns
 * the result. The other is an asynchronous ping, which CheckPingAsyc only starts; the caller polls
 * PingAsyncEventEnd and reads PingReplyStatus once it is true. Each instance has one ping in
 * flight: a new call cancels an unfinished one, and a token tells the completion handler which
 * call it belongs to.
 */
using Melvivex;
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;

namespace Utility
{
	public class InternetConnectionChecker
	{
		private string _host = string.Empty;

		private int _reply_timeout_ms;

		private int _ping_ttl = 64;

		private bool _ping_dont_flagment = true;

		private string _ping_send_data = string.Empty;

		private bool _ping_async_event_end;

		private IPStatus _ping_reply_status = IPStatus.Unknown;

		private Ping mainPing;

		private object _ping_token;

		public string Host
		{
			get
			{
				return _host;
			}
			set
			{
				_host = value;
			}
		}

		public int ReplyTimeoutMs
		{
			get
			{
				return _reply_timeout_ms;
			}
			set
			{
				_reply_timeout_ms = value;
			}
		}

		/// <summary>
		/// Defaults are a 1000 ms timeout for both checks and a 32-byte payload of 'A'; TTL 64 and
		/// don't-fragment come from the field initialisers.
		/// </summary>
		public InternetConnectionChecker(string host)
		{
			Host = host;
			ReplyTimeoutMs = 1000;
			PingSendData = new string('A', 32);
		}

		protected void OnExceptionProc(string method, Exception ex)
		{
			Program.ExceptionLog(method, ex, "");
		}

		/// <summary>
		/// True when any response arrives within ReplyTimeoutMs; timeouts, name failures and error
		/// statuses throw in GetResponse and are logged, giving false.
		/// </summary>
		public bool CheckHttp()
		{
			bool result = false;
			if (Host == string.Empty)
			{
				return result;
			}
			string requestUriString = "http://" + Host;
			HttpWebResponse httpWebResponse = null;
			try
			{
				HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(requestUriString);
				httpWebRequest.Timeout = ReplyTimeoutMs;
				httpWebRequest.Method = "HEAD";
				httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
				result = true;
			}
			catch (Exception ex)
			{
				OnExceptionProc("CheckHttp", ex);
				result = false;
			}
			finally
			{
				if (httpWebResponse != null)
				{
					httpWebResponse.Close();
				}
			}
			return result;
		}

		private void PingCompleted(object sender, PingCompletedEventArgs e)
		{
			// A ping cancelled by a newer one must not report on the newer one's behalf.
			if (e.UserState != _ping_token)
			{
				return;
			}
			// A reply means the ping finished, though its status can still be a failure such as
			// TimedOut; with no reply, as after a cancel or error, the status stays Unknown.
			if (e.Reply != null)
			{
				PingReplyStatus = e.Reply.Status;
			}
			else
			{
				PingReplyStatus = IPStatus.Unknown;
				if (e.Cancelled)
				{
					PingReplyStatus = IPStatus.Unknown;
				}
			}
			PingAsyncEventEnd = true;
		}

		public int PingTTL
		{
			get
			{
				return _ping_ttl;
			}
			set
			{
				_ping_ttl = value;
			}
		}

		public bool PingDontFlagment
		{
			get
			{
				return _ping_dont_flagment;
			}
			set
			{
				_ping_dont_flagment = value;
			}
		}

		public string PingSendData
		{
			get
			{
				return _ping_send_data;
			}
			set
			{
				_ping_send_data = value;
			}
		}

		public bool PingAsyncEventEnd
		{
			get
			{
				return _ping_async_event_end;
			}
			protected set
			{
				_ping_async_event_end = value;
			}
		}

		public IPStatus PingReplyStatus
		{
			get
			{
				return _ping_reply_status;
			}
			set
			{
				_ping_reply_status = value;
			}
		}

		/// <summary>
		/// Returns true when the ping was sent, not when the host answered; the answer is in
		/// PingReplyStatus once PingAsyncEventEnd is true.
		/// </summary>
		public bool CheckPingAsyc()
		{
			try
			{
				string host = Host;
				if (host == string.Empty)
				{
					return false;
				}
				if (mainPing == null)
				{
					mainPing = new Ping();
					mainPing.PingCompleted += PingCompleted;
				}
				else if (!PingAsyncEventEnd)
				{
					// Ping allows only one SendAsync at a time, so an earlier ping that has not
					// finished is cancelled first.
					mainPing.SendAsyncCancel();
				}
				PingAsyncEventEnd = false;
				PingReplyStatus = IPStatus.Unknown;
				PingOptions options = new PingOptions(PingTTL, PingDontFlagment);
				byte[] bytes = Encoding.ASCII.GetBytes(PingSendData);
				// A new token for each send lets PingCompleted tell this send apart from the
				// cancelled one.
				_ping_token = new object();
				mainPing.SendAsync(host, ReplyTimeoutMs, bytes, options, _ping_token);
				return true;
			}
			catch (Exception ex)
			{
				OnExceptionProc("CheckPingAsyc", ex);
				return false;
			}
		}
	}
}
