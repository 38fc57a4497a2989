// Stand-in for UnityEngine.Networking's UnityWebRequest: real requests, file:// read from the disk and http:// to this
// machine only; another host or scheme answers as a network error. An http request runs in a background task that
// the frames poll (EngineHost.FrameTick): while it runs, each frame lasts its real time, as the player's frames do.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public partial class UnityWebRequest
	{
		private static readonly HttpClient s_client = new HttpClient();

		public UnityWebRequest(string url)
		{
			this.url = url;
		}

		public string url { get; }
		public DownloadHandler downloadHandler { get; set; }
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isHttpError => responseCode >= 400;

		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			var operation = new UnityWebRequestAsyncOperation();
			Uri.TryCreate(url, UriKind.Absolute, out var uri);
			if (uri != null && uri.IsFile)
			{
				try
				{
					Finish(operation, 0, File.ReadAllBytes(uri.LocalPath));
				}
				catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
				{
					Fail(operation, e.Message);
				}
			}
			else if (uri != null && uri.Scheme == Uri.UriSchemeHttp && uri.IsLoopback)
			{
				var task = Task.Run(async () =>
				{
					using (var response = await s_client.GetAsync(uri))
					{
						return ((long)response.StatusCode, await response.Content.ReadAsByteArrayAsync());
					}
				});
				Action poll = null;
				poll = () =>
				{
					if (!task.Wait(TimeSpan.FromSeconds(Time.unscaledDeltaTime))) return;
					EngineHost.FrameTick -= poll;
					if (task.IsFaulted) Fail(operation, task.Exception.GetBaseException().Message);
					else Finish(operation, task.Result.Item1, task.Result.Item2);
				};
				EngineHost.FrameTick += poll;
			}
			else
			{
				Fail(operation, "Cannot connect to destination host: only file:// and http:// to this machine are served");
			}
			return operation;
		}

		private void Finish(UnityWebRequestAsyncOperation operation, long code, byte[] data)
		{
			responseCode = code;
			error = isHttpError ? "HTTP/1.1 " + code : null;
			downloadHandler?.Receive(data);
			isDone = true;
			operation.Complete();
		}

		private void Fail(UnityWebRequestAsyncOperation operation, string message)
		{
			error = message;
			isNetworkError = true;
			isDone = true;
			operation.Complete();
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation { }

	public class DownloadHandler
	{
		public byte[] data { get; private set; }
		public string text => data == null ? null : Encoding.UTF8.GetString(data);
		internal void Receive(byte[] bytes) => data = bytes;
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler { }
}
