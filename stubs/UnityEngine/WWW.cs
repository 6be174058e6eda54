// Stand-in for the Unity engine: WWW (real HTTP through one shared HttpClient) and AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient s_Client = new HttpClient();

		private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		private volatile bool m_Done;
		private volatile string m_Error;
		private byte[] m_Bytes;
		private long m_Received, m_Total = -1;
		private AssetBundle m_AssetBundle;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		// As in Unity, the request is a GET when there is no post data and a POST otherwise.
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Task.Run(() => Run(url, postData, headers));
		}

		public bool isDone { get { return m_Done; } }
		public string error { get { return m_Error; } }
		public float progress { get { return m_Done ? 1f : m_Total > 0 ? (float)Interlocked.Read(ref m_Received) / m_Total : 0f; } }
		public byte[] bytes { get { return m_Done && m_Bytes != null ? m_Bytes : new byte[0]; } }
		public override bool keepWaiting { get { return !m_Done; } }

		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		// Unity's bundle format is not read here: the bundle holds the downloaded bytes only.
		public AssetBundle assetBundle
		{
			get
			{
				if (m_AssetBundle == null && m_Done && m_Error == null) m_AssetBundle = new AssetBundle();
				return m_AssetBundle;
			}
		}

		/// <summary>
		/// Version and crc are ignored here and nothing is cached; Unity keeps the bundle in its
		/// cache by version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc = 0) { return new WWW(url); }

		public void Dispose() { if (!m_Done) m_Cancel.Cancel(); }

		private async Task Run(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile)
				{
					m_Bytes = await File.ReadAllBytesAsync(uri.LocalPath, m_Cancel.Token);
					return;
				}
				using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri))
				{
					if (postData != null)
					{
						request.Content = new ByteArrayContent(postData);
						request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
					}
					if (headers != null)
					{
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
							{
								request.Content.Headers.Remove(h.Key);
								request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
							}
							else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
					using (HttpResponseMessage response = await s_Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token))
					{
						m_Total = response.Content.Headers.ContentLength ?? -1;
						using (Stream stream = await response.Content.ReadAsStreamAsync(m_Cancel.Token))
						using (MemoryStream memory = new MemoryStream())
						{
							byte[] buffer = new byte[16384];
							int n;
							while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, m_Cancel.Token)) > 0)
							{
								memory.Write(buffer, 0, n);
								Interlocked.Add(ref m_Received, n);
							}
							m_Bytes = memory.ToArray();
						}
						if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			finally
			{
				m_Done = true;
			}
		}
	}

	public class AssetBundle : Object
	{
		internal AssetBundle() { }

		/// <summary>
		/// Always gives null here; Unity's AssetBundle loads the named asset from the bundle.
		/// </summary>
		public Object Load(string name) { return null; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
