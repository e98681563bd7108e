// Stand-in for UnityEngine.Networking: UnityWebRequest, UnityWebRequestAssetBundle, download handlers. Fetches file:// and http://127.0.0.1 only; a request completes at the end of the frame after it was sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public class UnityWebRequest : IDisposable
	{
		public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

		public const string kHttpVerbGET = "GET";

		static readonly List<UnityWebRequest> pending = new List<UnityWebRequest>();
		static HttpClient client;

		public string url;
		public string method = kHttpVerbGET;
		/// <summary>Seconds before the request fails; 0 waits as long as the connection does.</summary>
		public int timeout;
		public DownloadHandler downloadHandler;
		public bool disposeDownloadHandlerOnDispose = true;

		readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		Dictionary<string, string> responseHeaders;
		UnityWebRequestAsyncOperation operation;
		int sentFrame;

		public Result result { get; private set; }
		public string error { get; private set; }
		public long responseCode { get; private set; }
		public bool isDone { get; private set; }

		static UnityWebRequest()
		{
			EngineLoop.OnFrameEnd += CompletePending;
		}

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler)
		{
			this.url = url;
			this.method = method;
			this.downloadHandler = downloadHandler;
		}

		public bool isNetworkError
		{
			get { return result == Result.ConnectionError || result == Result.DataProcessingError; }
		}

		public string GetResponseHeader(string name)
		{
			string value;
			return responseHeaders != null && responseHeaders.TryGetValue(name, out value) ? value : null;
		}

		/// <summary>Starts the request; its operation is done at the end of the next frame.</summary>
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (operation != null)
				throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again.");
			operation = new UnityWebRequestAsyncOperation { webRequest = this };
			result = Result.InProgress;
			sentFrame = Time.frameCount;
			pending.Add(this);
			return operation;
		}

		public void Abort()
		{
			if (isDone || operation == null)
				return;
			Finish(Result.ConnectionError, "Request aborted", 0);
		}

		public void Dispose()
		{
			Abort();
			pending.Remove(this);
			if (disposeDownloadHandlerOnDispose && downloadHandler != null)
				downloadHandler.Dispose();
		}

		static void CompletePending()
		{
			foreach (var request in pending.ToArray())
			{
				// A request runs synchronously in the frame-end callback one frame after it was
				// sent, so a network fetch blocks that frame; Unity's requests progress in the
				// background instead.
				if (request.sentFrame < Time.frameCount)
					request.Run();
			}
		}

		/// <summary>Fetches the URL (or the cached copy the download handler has) and completes the operation.</summary>
		void Run()
		{
			pending.Remove(this);
			if (isDone)
				return;
			if (downloadHandler != null && downloadHandler.TryCached())
			{
				Finish(Result.Success, null, 200);
				return;
			}
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !(uri.IsFile || (uri.Scheme == "http" && uri.Host == "127.0.0.1")))
			{
				Finish(Result.ConnectionError, "Cannot resolve destination host", 0);
				return;
			}
			byte[] body;
			long code;
			try
			{
				if (uri.IsFile)
				{
					if (!File.Exists(uri.LocalPath))
					{
						Finish(Result.ConnectionError, "Cannot connect to destination host", 0);
						return;
					}
					body = File.ReadAllBytes(uri.LocalPath);
					code = 200;
				}
				else
				{
					var message = new HttpRequestMessage(new HttpMethod(method), uri);
					foreach (var header in requestHeaders)
						message.Headers.TryAddWithoutValidation(header.Key, header.Value);
					if (client == null)
						client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
					using (var cancel = new System.Threading.CancellationTokenSource())
					{
						if (timeout > 0)
							cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
						using (var response = client.Send(message, cancel.Token))
						{
							code = (long)response.StatusCode;
							responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
							foreach (var header in response.Headers)
								responseHeaders[header.Key] = string.Join(", ", header.Value);
							foreach (var header in response.Content.Headers)
								responseHeaders[header.Key] = string.Join(", ", header.Value);
							body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
							if (code >= 400)
							{
								Finish(Result.ProtocolError, "HTTP/1.1 " + code + " " + response.ReasonPhrase, code);
								return;
							}
						}
					}
				}
			}
			catch (OperationCanceledException)
			{
				Finish(Result.ConnectionError, "Request timeout", 0);
				return;
			}
			catch (Exception)
			{
				Finish(Result.ConnectionError, "Cannot connect to destination host", 0);
				return;
			}
			string failure = downloadHandler != null ? downloadHandler.Receive(body) : null;
			if (failure != null)
				Finish(Result.DataProcessingError, failure, code);
			else
				Finish(Result.Success, null, code);
		}

		void Finish(Result result, string error, long code)
		{
			this.result = result;
			this.error = error;
			responseCode = code;
			isDone = true;
			pending.Remove(this);
			operation.Complete();
		}
	}

	public abstract class DownloadHandler : IDisposable
	{
		/// <summary>Takes the downloaded body; returns an error message when it cannot be used.</summary>
		internal abstract string Receive(byte[] body);

		/// <summary>Takes the body from a local cache instead of the network, when there is one.</summary>
		internal virtual bool TryCached()
		{
			return false;
		}

		public virtual void Dispose() { }
	}

	/// <summary>Makes an AssetBundle of the body; with a valid hash, keeps it in Caching and loads it from there next time.</summary>
	public sealed class DownloadHandlerAssetBundle : DownloadHandler
	{
		readonly string url;
		readonly Hash128 hash;
		AssetBundle bundle;

		/// <summary>
		/// The crc argument is ignored, so no checksum is checked; Unity fails the download when a
		/// nonzero crc does not match the bundle.
		/// </summary>
		public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc)
		{
			this.url = url;
			this.hash = hash;
		}

		internal override bool TryCached()
		{
			byte[] body = hash.isValid ? Caching.Load(url, hash) : null;
			return body != null && Receive(body) == null;
		}

		internal override string Receive(byte[] body)
		{
			bundle = AssetBundle.Open(Caching.BundleName(url), body);
			if (bundle == null)
				return "Failed to decompress data for the AssetBundle '" + url + "'.";
			if (hash.isValid)
				Caching.Store(url, hash, body);
			return null;
		}

		public static AssetBundle GetContent(UnityWebRequest www)
		{
			var handler = www.downloadHandler as DownloadHandlerAssetBundle;
			return handler != null ? handler.bundle : null;
		}
	}

	public static class UnityWebRequestAssetBundle
	{
		public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc = 0)
		{
			return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, hash, crc));
		}
	}
}
