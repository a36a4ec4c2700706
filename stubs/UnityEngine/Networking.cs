// Stand-in for Unity's engine (WWW, WWWForm, UnityEngine.Networking.UnityWebRequest): real HTTP through HttpClient; env GAME_SERVER_HOST ("host:port") replaces every URL's host.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	static class Http
	{
		internal static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

		// Points the game's fixed server hosts at this machine when GAME_SERVER_HOST is set.
		internal static string Rewrite(string url)
		{
			string host = Environment.GetEnvironmentVariable("GAME_SERVER_HOST");
			if (string.IsNullOrEmpty(host)) return url;
			var parts = host.Split(':');
			return new UriBuilder(url) { Scheme = "http", Host = parts[0], Port = parts.Length > 1 ? int.Parse(parts[1]) : 80 }.Uri.ToString();
		}
	}

	/// <summary>A GET started at once; yield it in a coroutine. Reading a result waits for the response.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly Task _task;
		byte[] _bytes = new byte[0];
		string _error;

		public WWW(string url)
		{
			_task = Task.Run(async () =>
			{
				try
				{
					var response = await Http.Client.GetAsync(Http.Rewrite(url));
					_bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e) { _error = e.Message; }
			});
		}

		public bool isDone { get { _task.Wait(); return true; } }
		public override bool keepWaiting => !isDone;
		/// <summary>Null when the request succeeded.</summary>
		public string error { get { _task.Wait(); return _error; } }
		public string text { get { _task.Wait(); return Encoding.UTF8.GetString(_bytes); } }
		/// <summary>No native download to release here.</summary>
		public void Dispose() { }

		/// <summary>Only the size is read (from a PNG header); other data gives the engine's 8x8 stand-in.</summary>
		public Texture2D texture
		{
			get
			{
				_task.Wait();
				var b = _bytes;
				bool png = b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
				return png ? new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]) : new Texture2D(8, 8);
			}
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => _fields.Add(new KeyValuePair<string, string>(fieldName, value));
	}
}

namespace UnityEngine.Networking
{
	/// <summary>A form POST (url-encoded, as WWWForm without files sends).</summary>
	public class UnityWebRequest : IDisposable
	{
		string _url;
		WWWForm _form;

		public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest { _url = uri, _form = formData };

		/// <summary>True when no response came (connection failed); an HTTP error status only sets error.</summary>
		public bool isNetworkError { get; private set; }
		public string error { get; private set; }
		/// <summary>No native handlers to release here.</summary>
		public void Dispose() { }

		public AsyncOperation Send()
		{
			var task = Task.Run(async () =>
			{
				try
				{
					var response = await Http.Client.PostAsync(Http.Rewrite(_url), new FormUrlEncodedContent(_form._fields));
					if (!response.IsSuccessStatusCode) error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e) { isNetworkError = true; error = e.Message; }
			});
			return new AsyncOperation { _task = task };
		}
	}
}
