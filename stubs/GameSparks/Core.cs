// Stand-in for the GameSparks SDK's core (GameSparks.Core): GS, the platform interface, GSData and the typed requests
// and responses. As the SDK does, GS opens the platform's web socket, proves the API secret with an HMAC of the server's
// nonce, sends each request as JSON with a request id, answers a request the server leaves unanswered with a timeout
// error when its time is up, and delivers every answer through the platform's ExecuteOnMainThread. The socket reaches
// the in-process stand-in game server (GameServer.cs), never the network.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using GameSparks.Api;
using GameSparks.Api.Messages;

namespace GameSparks.Core
{
	public interface IGSPlatform
	{
		string AuthToken { get; set; }
		string UserId { get; set; }
		string DeviceId { get; }
		string DeviceOS { get; }
		string Platform { get; }
		string SDK { get; }
		string DeviceType { get; }
		GSData DeviceStats { get; }
		bool ExtraDebug { get; }
		string ApiKey { get; }
		string ApiSecret { get; }
		string ApiCredential { get; }
		string ApiStage { get; }
		string ApiDomain { get; }
		string PersistentDataPath { get; }
		void DebugMsg(string message);
		void ExecuteOnMainThread(Action action);
		IGameSparksWebSocket GetSocket(string url, Action<string> messageReceived, Action closed, Action opened, Action<string> error);
		IGameSparksTimer GetTimer();
		string MakeHmac(string stringToHmac, string secret);
	}

	public class GSData
	{
		internal readonly IDictionary<string, object> BaseData;

		public GSData(IDictionary<string, object> data)
		{
			BaseData = data ?? new Dictionary<string, object>();
		}

		public bool ContainsKey(string key) => BaseData.ContainsKey(key);
		public string GetString(string key) => Get(key) as string;
		public int? GetInt(string key) { var v = Get(key); return v is int i ? i : v is double d ? (int)d : (int?)null; }
		public GSData GetGSData(string key) => Get(key) is IDictionary<string, object> d ? new GSData(d) : null;
		public string JSON => JsonSerializer.Serialize(BaseData);
		internal object Get(string key) => BaseData.TryGetValue(key, out var v) ? v : null;
		internal IEnumerable<GSData> GetList(string key) =>
			(Get(key) as IEnumerable<object> ?? new object[0]).Select(e => new GSData(e as IDictionary<string, object>));

		/// <summary>Reads JSON into dictionaries, lists, strings, bools, ints (longs when too big) and doubles.</summary>
		internal static GSData Parse(string json) => new GSData((IDictionary<string, object>)Read(JsonDocument.Parse(json).RootElement));

		private static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(Read).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt32(out var i) ? i : e.TryGetInt64(out var l) ? l : (object)e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}

	public class GSRequestData : GSData
	{
		public GSRequestData(IDictionary<string, object> data) : base(data) { }
	}

	public abstract class GSTypedRequest<Req, Resp> where Req : GSTypedRequest<Req, Resp> where Resp : GSTypedResponse
	{
		private readonly Dictionary<string, object> _data = new Dictionary<string, object>();
		private int _maxResponseTime = 15000;

		protected GSTypedRequest(string type)
		{
			_data["@class"] = type;
		}

		protected Req Set(string key, object value)
		{
			_data[key] = value is GSData data ? data.BaseData : value;
			return (Req)this;
		}

		public Req SetMaxResponseTimeInMillis(int millis)
		{
			_maxResponseTime = millis;
			return (Req)this;
		}

		public Req SetScriptData(GSRequestData scriptData) => Set("scriptData", scriptData);

		public void Send(Action<Resp> callback) =>
			GS.Send(_data, _maxResponseTime, response => callback((Resp)Activator.CreateInstance(typeof(Resp), response)));
	}

	public class GSTypedResponse
	{
		protected readonly GSData response;

		public GSTypedResponse(GSData data)
		{
			response = data;
		}

		public bool HasErrors => response.ContainsKey("error");
		public GSData Errors => response.GetGSData("error");
		public GSData ScriptData => response.GetGSData("scriptData");
	}

	public static class GS
	{
		private const int TimerInterval = 100;

		private class Pending
		{
			public Dictionary<string, object> Request;
			public int TimeLeft;
			public bool Sent;
			public Action<GSData> Callback;
		}

		private static readonly Dictionary<string, Pending> s_pending = new Dictionary<string, Pending>();
		private static IGameSparksWebSocket s_socket;
		private static IGameSparksTimer s_timer;
		private static int s_requestCount;

		public static string Version => "stand-in";
		public static IGSPlatform GSPlatform { get; private set; }
		public static bool Available { get; private set; }
		public static bool Authenticated => GSPlatform != null && !string.IsNullOrEmpty(GSPlatform.AuthToken);
		public static Action<string> GameSparksAuthenticated { get; set; }

		public static void Initialise(IGSPlatform platform)
		{
			s_timer?.Stop();
			s_pending.Clear();
			GSPlatform = platform;
			s_timer = platform.GetTimer();
			s_timer.Initialize(TimerInterval, CheckTimeouts);
			Reconnect();
		}

		public static void Reconnect()
		{
			Available = false;
			s_socket?.Close();
			var p = GSPlatform;
			var url = string.Format("wss://{0}-{1}.ws.{2}/ws/{3}/{1}", p.ApiStage, p.ApiKey, p.ApiDomain ?? "gamesparks.net", p.ApiCredential);
			s_socket = p.GetSocket(url, OnMessage, () => Available = false, () => { }, error => p.DebugMsg("GS socket error: " + error));
			s_socket.Open();
		}

		/// <summary>Signs the player out: the token and user id are forgotten and the session starts again.</summary>
		public static void Reset()
		{
			GSPlatform.AuthToken = "";
			GSPlatform.UserId = "";
			Reconnect();
		}

		internal static void Send(Dictionary<string, object> request, int maxResponseTime, Action<GSData> callback)
		{
			var id = (++s_requestCount).ToString();
			request["requestId"] = id;
			var pending = new Pending { Request = request, TimeLeft = maxResponseTime, Callback = callback };
			s_pending[id] = pending;
			if (Available) Transmit(pending);
		}

		private static void Transmit(Pending pending)
		{
			pending.Sent = true;
			s_socket.Send(JsonSerializer.Serialize(pending.Request));
		}

		private static void CheckTimeouts()
		{
			foreach (var entry in s_pending.ToArray())
			{
				if ((entry.Value.TimeLeft -= TimerInterval) > 0) continue;
				s_pending.Remove(entry.Key);
				var error = new Dictionary<string, object> { { "error", "timeout" } };
				Deliver(entry.Value, new GSData(new Dictionary<string, object> { { "requestId", entry.Key }, { "error", error } }));
			}
		}

		private static void OnMessage(string json)
		{
			var p = GSPlatform;
			var message = GSData.Parse(json);
			if (message.GetString("@class") == ".AuthenticatedConnectResponse")
			{
				if (message.GetString("nonce") is string nonce)
				{
					s_socket.Send(JsonSerializer.Serialize(new Dictionary<string, object>
					{
						{ "@class", ".AuthenticatedConnectRequest" }, { "hmac", p.MakeHmac(nonce, p.ApiSecret) },
						{ "os", p.DeviceOS }, { "platform", p.Platform }, { "deviceId", p.DeviceId }, { "authToken", p.AuthToken },
					}));
				}
				else if (message.ContainsKey("error"))
				{
					p.DebugMsg("GS connection refused: " + json);
				}
				else
				{
					if (message.GetString("userId") == null && Authenticated)
					{
						p.AuthToken = "";
						p.UserId = "";
					}
					Available = true;
					foreach (var pending in s_pending.Values.Where(x => !x.Sent).ToArray()) Transmit(pending);
				}
			}
			else if (message.GetString("requestId") is string id)
			{
				if (s_pending.Remove(id, out var pending)) Deliver(pending, message);
			}
			else
			{
				p.ExecuteOnMainThread(() => GSMessageHandler._AllMessages?.Invoke(new GSMessage(message)));
			}
		}

		private static void Deliver(Pending pending, GSData response)
		{
			var p = GSPlatform;
			if (response.GetString("authToken") is string token)
			{
				p.AuthToken = token;
				p.UserId = response.GetString("userId");
				p.ExecuteOnMainThread(() => GameSparksAuthenticated?.Invoke(p.UserId));
			}
			p.ExecuteOnMainThread(() => pending.Callback(response));
		}
	}
}
