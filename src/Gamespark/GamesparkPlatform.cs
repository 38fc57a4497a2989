/*
 * Supplies the GameSparks SDK with its platform hooks: configuration, device details from a
 * GamesparkEnvironment, persisted identity values, main-thread dispatch through an executor, and
 * factories for sockets and timers. The user ID, auth token and device ID are held in memory and
 * written through to storage under keys derived from the API key, so each API key keeps its own
 * identity across runs. The constructor loads those three values and creates a device ID if none
 * is stored yet.
 */
using GameSparks;
using GameSparks.Core;
using NORLAFEN.Components.Logging;
using System;
using System.Collections.Generic;

namespace NORLAFEN.Gamespark {
	/// <summary>
	/// Custom Platform implementation for Gamespark
	/// <see cref="IGSPlatform"/>
	/// </summary>
	public class GamesparkPlatform : IGSPlatform {
		#region FIELDS
		GamesparkConfig _config;
		GamesparkEnvironment _environment;
		IGamesparkExecutor _executor;
		IGamesparkStorage _storage;
		string _persistentDataPath;
		string _userID;
		string _authToken;
		string _deviceID;
		string _storageKeyUserID;
		string _storageKeyAuthToken;
		string _storageKeyDeviceID;
		#endregion

		#region CONSTRUCTION
		public GamesparkPlatform(GamesparkConfig config, GamesparkEnvironment environment, IGamesparkExecutor exectutor, IGamesparkStorage storage, string persistantDataPath) {
			this._config = config;
			this._environment = environment;
			this._executor = exectutor;
			this._storage = storage;
			this._persistentDataPath = persistantDataPath;

			// With ApiKey "abc", the keys become "gamespark.abc.userid", "gamespark.abc.authtoken"
			// and "gamespark.abc.deviceid".
			this._storageKeyUserID = string.Format("gamespark.{0}.userid", config.ApiKey);
			this._storageKeyAuthToken = string.Format("gamespark.{0}.authtoken", config.ApiKey);
			this._storageKeyDeviceID = string.Format("gamespark.{0}.deviceid", config.ApiKey);

			this._userID = this._storage.Fetch(this._storageKeyUserID);
			this._authToken = this._storage.Fetch(this._storageKeyAuthToken);
			this._deviceID = this._storage.Fetch(this._storageKeyDeviceID);

			// A missing or empty device ID is replaced by a new GUID, which is also stored so
			// later runs reuse it.
			if (string.IsNullOrEmpty(this._deviceID)) {
				this.GenerateNewDeviceId();
			}
		}
		#endregion

		#region IMPLEMENTATION

		/// <summary>
		/// Every assignment is written to storage immediately, as is the user ID setter below.
		/// </summary>
		string IGSPlatform.AuthToken {
			get { return this._authToken; }
			set {
				this._authToken = value;
				this._storage.Store(_storageKeyAuthToken, this._authToken);
			}
		}

		string IGSPlatform.UserId {
			get { return this._userID; }
			set {
				this._userID = value;
				this._storage.Store(this._storageKeyUserID, this._userID);
			}
		}

		string IGSPlatform.DeviceId { get { return this._deviceID; } }

		string IGSPlatform.DeviceOS { get { return this._environment.DeviceOS; } }

		string IGSPlatform.Platform { get { return this._environment.DevicePlatform; } }

		string IGSPlatform.SDK { get { return this._environment.SDK; } }

		string IGSPlatform.DeviceType { get { return this._environment.DeviceType; } }

		/// <summary>
		/// Built anew on every read from the environment snapshot, with all values sent as strings.
		/// For example, memory 8192 becomes "8192 MB" and 4 cores becomes "4".
		/// </summary>
		GSData IGSPlatform.DeviceStats {
			get {
				Dictionary<string, object> deviceStats = new Dictionary<string, object> {
					{ "manufacturer", _environment.DeviceManufacturer },
					{ "model", _environment.DeviceModel },
					{ "memory", String.Format("{0} MB", _environment.DeviceMemory) },
					{ "os", _environment.DeviceOS },
					{ "os.version", _environment.DeviceOSVersion },
					{ "cpu", _environment.DeviceCPUType },
					{ "cpu.cores", _environment.DeviceCPUCount.ToString() },
					{ "engine", _environment.SDK },
					{ "engine.version", _environment.SDKVersion },
					{ "gssdk", _environment.GamesparksSDKVersion }
				};
				return new GSData(deviceStats);
			}
		}

		bool IGSPlatform.ExtraDebug { get { return true; } }

		string IGSPlatform.ApiKey { get { return this._config.ApiKey; } }

		string IGSPlatform.ApiSecret { get { return this._config.ApiSecret; } }

		string IGSPlatform.ApiCredential { get { return this._config.ApiCredential; } }

		/// <summary>
		/// Only Live maps to "live". Every other stage value reports "preview".
		/// </summary>
		string IGSPlatform.ApiStage {
			get {
				switch (this._config.ApiStage) {
					case GamesparkConfig.Stage.Live:
						return "live";
					default:
						return "preview";
				}
			}
		}

		string IGSPlatform.ApiDomain { get { return null; } }

		string IGSPlatform.PersistentDataPath { get { return this._persistentDataPath; } }

		/// <summary>
		/// The message is queued through ExecuteOnMainThread rather than logged on the calling
		/// thread.
		/// </summary>
		void IGSPlatform.DebugMsg(string message) {
			((IGSPlatform) this).ExecuteOnMainThread(()=> {
				Log.GameSpark.LogLongString(0, message);
			});
		}

		void IGSPlatform.ExecuteOnMainThread(Action action) {
			this._executor.ExecuteOnMainThread(action);
		}

		/// <summary>
		/// Each call creates a new socket and initializes it with the given callbacks. No socket is
		/// reused.
		/// </summary>
		IGameSparksWebSocket IGSPlatform.GetSocket(string url, Action<string> messageReceived, Action closed, Action opened, Action<string> error) {
			var sock = new GameSparksWebSocket();
			sock.Initialize(url, messageReceived, closed, opened, error);
			return sock;
		}

		IGameSparksTimer IGSPlatform.GetTimer() {
			return new GameSparksTimer();
		}

		string IGSPlatform.MakeHmac(string stringToHmac, string secret) {
			return GameSparksUtil.MakeHmac(stringToHmac, secret);

		}
		#endregion

		#region MISC
		/// <summary>
		/// Replaces the in-memory ID and overwrites the stored one, so the previous device ID is
		/// not kept.
		/// </summary>
		public void GenerateNewDeviceId() {
			this._deviceID = Guid.NewGuid().ToString();
			this._storage.Store(_storageKeyDeviceID, this._deviceID);
		}
		#endregion
	}
}
