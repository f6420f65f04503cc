// Stand-in for Unity's WWW (UnityEngine, the obsolete web request still used by the scripts): a real HTTP request,
// made synchronously in the constructor with one shared HttpClient, so it is done when a coroutine yields on it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>())
				{
					if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					{
						request.Content.Headers.Remove(h.Key);
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
					else
					{
						request.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
				using (HttpResponseMessage response = client.Send(request))
				{
					bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					string status = (int)response.StatusCode + " " + response.ReasonPhrase;
					responseHeaders["STATUS"] = "HTTP/" + response.Version + " " + status;
					foreach (var h in response.Headers.Concat(response.Content.Headers))
					{
						responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					}
					error = response.IsSuccessStatusCode ? null : status;
				}
			}
			catch (HttpRequestException e)
			{
				error = e.HttpRequestError == HttpRequestError.NameResolutionError ? "No such host for " + url
					: e.HttpRequestError == HttpRequestError.ConnectionError ? "Nothing answers at " + url : e.Message;
			}
			catch (TaskCanceledException)
			{
				error = "No answer within " + client.Timeout.TotalSeconds + " s";
			}
			catch (Exception e) when (e is InvalidOperationException || e is UriFormatException || e is NotSupportedException)
			{
				error = e.Message;
			}
		}

		public string error { get; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
		public Texture2D texture => Texture2D.FromBytes(bytes);

		// Releases the downloaded body; the request itself was closed when it was answered.
		public void Dispose()
		{
			bytes = new byte[0];
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}
}

namespace UnityEngine.Networking
{
	// Nothing from this namespace is called: the scripts only import it (UnityWebRequest is not used).
	internal static class NamespaceMarker
	{
	}
}
