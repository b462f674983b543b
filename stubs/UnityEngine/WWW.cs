// Stand-ins for UnityEngine.WWW and Ping: a real HTTP request through HttpClient and a real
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

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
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

	// isDone once the address answered.
	public sealed partial class Ping
	{
		readonly System.Net.NetworkInformation.Ping m_ping = new System.Net.NetworkInformation.Ping();
		volatile bool m_done;

		public Ping(string address)
		{
			Check(address);
		}

		async void Check(string address)
		{
			try
			{
				var reply = await m_ping.SendPingAsync(address, 4000).ConfigureAwait(false);
				if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
					m_done = true;
			}
			catch (Exception)
			{
			}
		}

		public bool isDone { get { return m_done; } }
	}
}
