// Stand-ins for UnityEngine.WWW and Ping: a real HTTP request through HttpClient and a real
// reachability check; a yielded WWW resumes its coroutine once done (see README, stubs/UnityEngine).
using System;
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

		public WWW(string url)
		{
			m_task = Fetch(url);
		}

		async Task Fetch(string address)
		{
			try
			{
				using (HttpResponseMessage resp = await s_client.GetAsync(address).ConfigureAwait(false))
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


		/// <summary>
		/// Does nothing in this stub, so a running request goes on, unlike Unity, where Dispose
		/// aborts it.
		/// </summary>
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
