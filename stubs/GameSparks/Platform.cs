// Stand-in for the GameSparks SDK's platform pieces (namespace GameSparks): the web socket, the timer and the HMAC
// helper. The socket connects only to a game hosted by the in-process stand-in server (GameServer.cs); the timer ticks
// with the engine's frames.
using System;
using System.Security.Cryptography;
using System.Text;
using GameSparks.Cloud;
using UnityEngine;

namespace GameSparks
{
	public interface IGameSparksWebSocket
	{
		void Open();
		void Close();
		void Send(string message);
	}

	public interface IGameSparksTimer
	{
		void Initialize(int interval, Action callback);
		void Stop();
	}

	public class GameSparksWebSocket : IGameSparksWebSocket
	{
		public static System.Net.EndPoint Proxy;

		private string _url;
		private Action<string> _messageReceived, _error;
		private Action _closed, _opened;
		private GameServer.Connection _connection;

		public void Initialize(string url, Action<string> messageReceived, Action closed, Action opened, Action<string> error)
		{
			_url = url;
			_messageReceived = messageReceived;
			_closed = closed;
			_opened = opened;
			_error = error;
		}

		public void Open()
		{
			_connection = GameServer.Connect(_url, message => _messageReceived(message));
			if (_connection == null)
			{
				_error("Cannot connect to " + _url);
				return;
			}
			_opened();
			_connection.Start();
		}

		public void Close()
		{
			if (_connection == null) return;
			_connection = null;
			_closed();
		}

		public void Send(string message)
		{
			if (_connection == null) _error("The socket is not open");
			else _connection.Receive(message);
		}
	}

	public class GameSparksTimer : IGameSparksTimer
	{
		private float _interval, _elapsed;
		private Action _callback;

		public void Initialize(int interval, Action callback)
		{
			_interval = interval / 1000f;
			_callback = callback;
			EngineHost.FrameTick += Tick;
		}

		public void Stop() => EngineHost.FrameTick -= Tick;

		private void Tick()
		{
			for (_elapsed += Time.unscaledDeltaTime; _elapsed >= _interval; _elapsed -= _interval) _callback();
		}
	}

	public static class GameSparksUtil
	{
		public static string MakeHmac(string stringToHmac, string secret)
		{
			using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
			{
				return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(stringToHmac)));
			}
		}
	}
}
