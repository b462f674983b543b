// Stand-ins for UnityEngine.WWW, WWWForm and Ping: a real HTTP request through HttpClient and a real
// reachability check; a yielded WWW resumes its coroutine once done (see README, stubs/UnityEngine).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed partial class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly Task m_task;
		byte[] m_bytes = new byte[0];
		string m_error;
		Dictionary<string, string> m_headers = new Dictionary<string, string>();

		public string url { get; private set; }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			m_task = Fetch(url, postData, headers);
		}

		async Task Fetch(string address, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, address);
				if (postData != null)
					req.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using (HttpResponseMessage resp = await s_client.SendAsync(req).ConfigureAwait(false))
				{
					m_bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					Dictionary<string, string> hs = new Dictionary<string, string>();
					foreach (var h in resp.Headers)
						hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (var h in resp.Content.Headers)
						hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					m_headers = hs;
					if (!resp.IsSuccessStatusCode)
						m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception ex)
			{
				m_error = ex.GetBaseException().Message;
			}
		}

		public bool isDone { get { return m_task.IsCompleted; } }
		public string error { get { return isDone ? m_error : null; } }
		public byte[] bytes { get { return isDone ? m_bytes : new byte[0]; } }
		public int size { get { return bytes.Length; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }


		public void Dispose() { }
	}

	public sealed partial class WWWForm
	{
		readonly StringBuilder m_body = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (m_body.Length > 0)
				m_body.Append('&');
			m_body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public byte[] data { get { return Encoding.UTF8.GetBytes(m_body.ToString()); } }
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}

	// isDone once the address answered; time in milliseconds, -1 until then.
	public sealed partial class Ping
	{
		readonly System.Net.NetworkInformation.Ping m_ping = new System.Net.NetworkInformation.Ping();
		volatile bool m_done;
		volatile int m_time = -1;

		public string ip { get; private set; }

		public Ping(string address)
		{
			ip = address;
			Check(address);
		}

		async void Check(string address)
		{
			try
			{
				var reply = await m_ping.SendPingAsync(address, 4000).ConfigureAwait(false);
				if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
				{
					m_time = (int)reply.RoundtripTime;
					m_done = true;
				}
			}
			catch (Exception)
			{
			}
		}

		public bool isDone { get { return m_done; } }
		public int time { get { return m_time; } }
	}
}
