// The host's part of the GameSparks stand-in, not SDK API: the stand-in game server, in place of the GameSparks cloud
// and the game's cloud code. Host(apiKey, apiSecret) serves a game to the stand-in web socket; it keeps its players
// (device and user name accounts, wallets, characters, map progression, claimed achievements, blobs), its
// leaderboards and the game operator's live configuration in a file of EngineHost.DataFolder, and answers each request
// as the game's backend code reads it (gaps E §1d). Store purchases through Google Play or the App Store are billing:
// with no store to verify the receipt against, they answer as unverified. There is no Facebook to check an access token
// against either: Facebook sign-in and connect requests are refused as not authenticated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using GameSparks.Core;
using UnityEngine;

namespace GameSparks.Cloud
{
	public class GameServer
	{
		private const string Soft = "CurrencySoft", Hard = "CurrencyHard", Currency = "Currency", Character = "Character";
		private const int MaxEnergy = 25, HardPerPlayerLevel = 5;
		private static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { IncludeFields = true };
		private static readonly Dictionary<string, GameServer> s_hosted = new Dictionary<string, GameServer>();

		#region The game's configuration
		private static readonly string[] s_characters =
		{
			"Character_UfoCat", "Character_Dog", "Character_Pizza_01", "Character_BigBoy", "Character_Cactus_01", "Character_FireGuy_01",
		};

		private static readonly Good[] s_goods =
		{
			new Good("Character_Dog", "Dog", new Dictionary<string, int> { { Soft, 1000 }, { Hard, 20 } }, null, new Item(Character, "Character_Dog", 1)),
			new Good("Character_BigBoy", "Big Boy", new Dictionary<string, int> { { Hard, 50 } }, null, new Item(Character, "Character_BigBoy", 1)),
			new Good("FluffyPack", "Bag of fluffy cash", new Dictionary<string, int> { { Hard, 10 } }, null, new Item(Currency, Soft, 2000)),
			new Good("RigidPack", "Chest of rigid cash", null, "com.norlafen.venus.rigidpack", new Item(Currency, Hard, 100)),
			new Good("OfferPack", "Offer pack", new Dictionary<string, int> { { Soft, 250 } }, null, new Item(Currency, Hard, 10), new Item(Currency, Soft, 100)),
		};

		private static readonly (string ID, Item[] Rewards)[] s_achievements =
		{
			("FirstRun", new[] { new Item(Currency, Soft, 100) }),
			("FirstCharacter", new[] { new Item(Currency, Hard, 10) }),
		};

		private static int PlayerExperienceRequired(int level) => 2 * level;
		private static int CharacterExperienceRequired(int level) => 500 * level;
		#endregion

		#region State
		private class Item
		{
			public string Kind, ID;
			public int Amount;
			public Item() { }
			public Item(string kind, string id, int amount) { Kind = kind; ID = id; Amount = amount; }
		}

		private class Good
		{
			public string ShortCode, Name, ProductId;
			public Dictionary<string, int> Costs;
			public Item[] Items;
			public Good(string shortCode, string name, Dictionary<string, int> costs, string productId, params Item[] items)
			{
				ShortCode = shortCode; Name = name; Costs = costs; ProductId = productId; Items = items;
			}
		}

		internal class LevelData { public int Score, Stars, Runs; }
		internal class MapData { public List<LevelData> Normal = new List<LevelData>(), Bonus = new List<LevelData>(); }
		internal class CharacterData { public int Level = 1, Experience; }

		internal class PlayerData
		{
			public string Id, DisplayName, UserName, Password, Email, DeviceId, FacebookId, AuthToken;
			public int Level = 1, Experience;
			public Dictionary<string, int> Wallet = new Dictionary<string, int> { { Soft, 500 }, { Hard, 10 } };
			public Dictionary<string, CharacterData> Characters = new Dictionary<string, CharacterData> { { s_characters[0], new CharacterData() } };
			public Dictionary<string, MapData> Maps = new Dictionary<string, MapData>();
			public List<string> Claimed = new List<string>();
			public Dictionary<string, string> Blobs = new Dictionary<string, string>();
		}

		private class State
		{
			public List<PlayerData> Players = new List<PlayerData>();
			public Dictionary<string, Dictionary<string, int>> Leaderboards = new Dictionary<string, Dictionary<string, int>>();
			// The game operator's live configuration: the next map's unlock, and its date (UTC; none is now).
			public bool NextMapUnlockEnabled;
			public string NextMapUnlockDate;
		}

		private readonly string _secret, _file;
		private readonly State _state;
		#endregion

		private GameServer(string apiKey, string apiSecret)
		{
			_secret = apiSecret;
			_file = Path.Combine(EngineHost.DataFolder, "gameserver-" + apiKey + ".json");
			_state = File.Exists(_file) ? JsonSerializer.Deserialize<State>(File.ReadAllText(_file), s_json) : new State();
		}

		/// <summary>Serves the game of this API key and secret, with the state saved in EngineHost.DataFolder.</summary>
		public static void Host(string apiKey, string apiSecret) => s_hosted[apiKey] = new GameServer(apiKey, apiSecret);

		/// <summary>A socket's connection to the game its URL names (the URL ends with the API key), or null.</summary>
		internal static Connection Connect(string url, Action<string> send) =>
			s_hosted.TryGetValue(url.Substring(url.LastIndexOf('/') + 1), out var server) ? new Connection(server, send) : null;

		internal class Connection
		{
			private readonly GameServer _server;
			private readonly Action<string> _send;
			internal string Nonce;
			internal bool Verified;
			internal PlayerData Player;

			internal Connection(GameServer server, Action<string> send)
			{
				_server = server;
				_send = send;
			}

			internal void Start()
			{
				Nonce = Guid.NewGuid().ToString("N");
				Send(new Dictionary<string, object> { { "@class", ".AuthenticatedConnectResponse" }, { "nonce", Nonce } });
			}

			internal void Receive(string json) => Send(_server.Handle(this, GSData.Parse(json)));
			internal void Send(object message) => _send(JsonSerializer.Serialize(message, s_json));
		}

		private class Refusal : Exception
		{
			public readonly Dictionary<string, object> Errors;
			public Refusal(string key, string value) { Errors = new Dictionary<string, object> { { key, value } }; }
		}

		private Dictionary<string, object> Handle(Connection connection, GSData request)
		{
			var type = request.GetString("@class");
			var answer = new Dictionary<string, object> { { "@class", type.Replace("Request", "Response") }, { "requestId", request.GetString("requestId") } };
			try
			{
				Answer(connection, type, request, answer);
			}
			catch (Refusal refusal)
			{
				answer["error"] = refusal.Errors;
			}
			File.WriteAllText(_file, JsonSerializer.Serialize(_state, s_json));
			return answer;
		}

		private void Answer(Connection connection, string type, GSData request, Dictionary<string, object> answer)
		{
			if (type == ".AuthenticatedConnectRequest")
			{
				if (request.GetString("hmac") != GameSparksUtil.MakeHmac(connection.Nonce, _secret)) throw new Refusal("hmac", "NOTAUTHORIZED");
				var token = request.GetString("authToken");
				connection.Verified = true;
				connection.Player = string.IsNullOrEmpty(token) ? null : Find(p => p.AuthToken == token);
				answer["userId"] = connection.Player?.Id;
				return;
			}
			if (!connection.Verified) throw new Refusal("authentication", "NOTAUTHORIZED");

			var player = connection.Player;
			switch (type)
			{
				case ".DeviceAuthenticationRequest":
					var deviceId = request.GetString("deviceId") ?? throw new Refusal("deviceId", "REQUIRED");
					Login(connection, answer, Find(p => p.DeviceId == deviceId) ?? NewPlayer(p => p.DeviceId = deviceId));
					return;
				case ".AuthenticationRequest":
					var user = Find(p => p.UserName != null && p.UserName == request.GetString("userName") && p.Password == request.GetString("password"));
					Login(connection, answer, user ?? throw new Refusal("DETAILS", "UNRECOGNISED"));
					return;
				case ".RegistrationRequest":
					var userName = request.GetString("userName") ?? throw new Refusal("USERNAME", "REQUIRED");
					if (Find(p => p.UserName == userName) != null) throw new Refusal("USERNAME", "TAKEN");
					Login(connection, answer, NewPlayer(p =>
					{
						p.UserName = userName;
						p.Password = request.GetString("password");
						p.DisplayName = request.GetString("displayName") ?? userName;
					}));
					return;
				case ".FacebookConnectRequest":
					throw new Refusal("accessToken", "NOTAUTHENTICATED");
			}
			if (player == null) throw new Refusal("authentication", "NOTAUTHORIZED");

			switch (type)
			{
				case ".AccountDetailsRequest":
					answer["userId"] = player.Id;
					answer["displayName"] = player.DisplayName;
					answer["externalIds"] = player.FacebookId == null ? new Dictionary<string, object>() : new Dictionary<string, object> { { "FB", player.FacebookId } };
					answer["scriptData"] = new { HasPassword = player.Password != null, HasEmail = player.Email != null, HasUsername = player.UserName != null };
					return;
				case ".ChangeUserDetailsRequest":
					var newName = request.GetString("userName");
					if (newName != null && Find(p => p.UserName == newName && p != player) != null) throw new Refusal("USERNAME", "TAKEN");
					var newPassword = request.GetString("newPassword");
					if (newPassword != null && player.Password != null && request.GetString("oldPassword") != player.Password) throw new Refusal("DETAILS", "UNRECOGNISED");
					player.UserName = newName ?? player.UserName;
					player.Password = newPassword ?? player.Password;
					player.Email = request.GetGSData("scriptData")?.GetString("Email") ?? player.Email;
					return;
				case ".ListVirtualGoodsRequest":
					answer["virtualGoods"] = s_goods.Select(g => new Dictionary<string, object>
					{
						{ "type", "VGOOD" }, { "shortCode", g.ShortCode }, { "name", g.Name }, { "description", g.Name },
						{ "googlePlayProductId", g.ProductId }, { "iosAppStoreProductId", g.ProductId }, { "currencyCosts", g.Costs },
					}.Where(e => e.Value != null).ToDictionary(e => e.Key, e => e.Value));
					answer["scriptData"] = new { Goods = s_goods.Select(g => new { ID = g.ShortCode, Image = g.ShortCode, g.Items }) };
					return;
				case ".BuyVirtualGoodsRequest":
					var good = s_goods.FirstOrDefault(g => g.ShortCode == request.GetString("shortCode")) ?? throw new Refusal("shortCode", "UNKNOWN");
					var currency = request.GetString("currencyShortCode") ?? "";
					if (good.Costs == null || !good.Costs.TryGetValue(currency, out var cost)) throw new Refusal("currencyShortCode", "UNRECOGNISED");
					if (player.Wallet[currency] < cost) throw new Refusal("currencyShortCode", "INSUFFICIENT_FUNDS");
					player.Wallet[currency] -= cost;
					answer["scriptData"] = new { Items = Grant(player, good.Items) };
					return;
				case ".GooglePlayBuyGoodsRequest":
				case ".IOSBuyGoodsRequest":
					throw new Refusal("verificationError", "2");
				case ".LogEventRequest":
					answer["scriptData"] = Event(connection, player, request.GetString("eventKey"), request);
					return;
			}
			throw new Refusal("@class", "UNKNOWN");
		}

		private object Event(Connection connection, PlayerData player, string key, GSData attributes)
		{
			switch (key)
			{
				case "WalletFetch":
					return player.Wallet;
				case "WalletCredit":
					player.Wallet[CurrencyOf(attributes)] += AmountOf(attributes);
					return player.Wallet;
				case "WalletDebit":
					var currency = CurrencyOf(attributes);
					var amount = AmountOf(attributes);
					if (player.Wallet[currency] < amount) throw new Refusal("Amount", "insufficient");
					player.Wallet[currency] -= amount;
					return player.Wallet;
				case "PlayerFetch":
					return new { Player = new { Energy = MaxEnergy, player.Level, player.Experience, LevelExperienceRequired = PlayerExperienceRequired(player.Level) } };
				case "MapProgressionFetch":
					return Progression(player);
				case "MapProgressionReset":
					player.Maps.Remove(attributes.GetString("Map") ?? "");
					return Progression(player);
				case "MapProgressionUnlockLevel":
					var levels = LevelsOf(player, attributes.GetString("Map"), attributes.GetString("LevelType"));
					var stars = attributes.GetInt("Stars") ?? 0;
					// The levels up to LevelIndex open, each with at least the stars.
					for (int i = 0; i <= (attributes.GetInt("LevelIndex") ?? -1); i++)
					{
						if (i == levels.Count) levels.Add(new LevelData());
						levels[i].Stars = Math.Max(levels[i].Stars, stars);
					}
					return Progression(player);
				case "SocialIdentityFetch":
					// Every player's identity, as the leaderboards list every player.
					return new { Identities = _state.Players.Select(p => new { UserID = p.Id, p.DisplayName, ImageURL = (string)null }) };
				case "AchievementFetch":
					return new { Achievements = s_achievements.Select(a => new { a.ID, Claimed = player.Claimed.Contains(a.ID), a.Rewards }) };
				case "AchievementClaim":
					var achievement = AchievementOf(attributes);
					if (player.Claimed.Contains(achievement.ID)) throw new Refusal("ID", "already_claimed");
					player.Claimed.Add(achievement.ID);
					return new { Rewards = Grant(player, achievement.Rewards) };
				case "AchievementUnclaim":
					if (!player.Claimed.Remove(AchievementOf(attributes).ID)) throw new Refusal("ID", "not_claimed");
					return new { };
				case "CharacterFetch":
					return new
					{
						Characters = player.Characters.Select(c => new
						{
							ID = c.Key, c.Value.Level, c.Value.Experience, LevelExperienceRequired = CharacterExperienceRequired(c.Value.Level),
						}),
					};
				case "CharacterUnlock":
					if (player.Characters.ContainsKey(CharacterOf(attributes))) throw new Refusal("Kind", "already_unlocked");
					player.Characters[CharacterOf(attributes)] = new CharacterData();
					return new { };
				case "CharacterLock":
					if (!player.Characters.Remove(CharacterOf(attributes))) throw new Refusal("Kind", "not_unlocked");
					return new { };
				case "ConfigFetch":
					return new { _state.NextMapUnlockEnabled, NextMapUnlockDate = _state.NextMapUnlockDate ?? DateTime.UtcNow.ToString("o") };
				case "BlobStore":
					player.Blobs[BlobKindOf(attributes)] = attributes.GetString("Blob") ?? throw new Refusal("Blob", "invalid");
					return new { };
				case "BlobFetch":
					return new { Blob = player.Blobs.TryGetValue(BlobKindOf(attributes), out var blob) ? blob : throw new Refusal("Kind", "not_found") };
				case "LeaderboardFetch":
					// No social graph here: a social board lists every player, as the global one does.
					_state.Leaderboards.TryGetValue(attributes.GetString("Leaderboard") ?? "", out var board);
					return new
					{
						Entries = (board ?? new Dictionary<string, int>()).OrderByDescending(e => e.Value).Select((e, i) => new
						{
							Rank = i + 1, Score = e.Value, PlayerID = e.Key, PlayerName = Find(p => p.Id == e.Key)?.DisplayName,
						}),
					};
				case "FacebookDisconnect":
					if (player.FacebookId == null) throw new Refusal("FB", "not_linked");
					if (player.DeviceId == null && player.UserName == null) throw new Refusal("FB", "cannot_unlink");
					player.FacebookId = null;
					return new { };
				case "RunEnded":
					return RunEnded(connection, player, attributes);
			}
			throw new Refusal("eventKey", "UNKNOWN");
		}

		private object RunEnded(Connection connection, PlayerData player, GSData attributes)
		{
			var map = attributes.GetString("Map");
			var level = attributes.GetString("Level");
			var levelIndex = attributes.GetInt("LevelIndex") ?? -1;
			var levelType = attributes.GetString("LevelType");
			var score = attributes.GetInt("Score") ?? -1;
			var characterID = attributes.GetString("Character");
			if (string.IsNullOrEmpty(map)) throw new Refusal("Map", "invalid");
			if (string.IsNullOrEmpty(level)) throw new Refusal("Level", "invalid");
			if (levelIndex < 0) throw new Refusal("LevelIndex", "invalid");
			if (levelType != "normal" && levelType != "endless" && levelType != "bonus") throw new Refusal("LevelType", "invalid");
			if (score < 0) throw new Refusal("Score", "invalid");
			if (!s_characters.Contains(characterID)) throw new Refusal("Character", "invalid_kind");
			if (!player.Characters.TryGetValue(characterID, out var character)) throw new Refusal("Character", "not_owned");

			// A map keeps a progress per open level, its first level's from its first run: a won level opens the next one, and
			// an endless run (which has no end to win) keeps its best score.
			var levels = LevelsOf(player, map, levelType);
			bool succeeded = attributes.GetString("Succeeded") == "true";
			if (levels.Count == 0) levels.Add(new LevelData());
			if (levelIndex < levels.Count)
			{
				var progress = levels[levelIndex];
				progress.Runs++;
				progress.Score = succeeded || levelType == "endless" ? Math.Max(progress.Score, score) : progress.Score;
				progress.Stars = succeeded ? Math.Max(progress.Stars, Math.Min(3, attributes.GetInt("Stars") ?? 0)) : progress.Stars;
				if (succeeded && levelIndex == levels.Count - 1) levels.Add(new LevelData());
			}

			var leaderboard = "LevelScore." + map + "_" + level;
			if (!_state.Leaderboards.TryGetValue(leaderboard, out var board)) _state.Leaderboards[leaderboard] = board = new Dictionary<string, int>();
			if (!board.TryGetValue(player.Id, out var best) || score > best)
			{
				board[player.Id] = score;
				connection.Send(new Dictionary<string, object> { { "@class", ".NewHighScoreMessage" }, { "leaderboardShortCode", leaderboard }, { "score", score } });
			}

			var rewards = attributes.GetGSData("Parameters") ?? new GSData(null);
			var soft = Math.Max(0, rewards.GetInt("_REWARD_SOFT_CURRENCY") ?? 0);
			var playerLevel = player.Level;
			var playerExperience = Experience(ref player.Level, ref player.Experience, rewards.GetInt("_REWARD_PLAYER_EXPERIENCE"), PlayerExperienceRequired);
			var characterExperience = Experience(ref character.Level, ref character.Experience, rewards.GetInt("_REWARD_CHARACTER_EXPERIENCE"), CharacterExperienceRequired);
			var levelUps = player.Level - playerLevel;
			return new
			{
				RunRewards = Grant(player, soft > 0 ? new[] { new Item(Currency, Soft, soft) } : new Item[0]),
				PlayerExperienceRewards = Grant(player, levelUps > 0 ? new[] { new Item(Currency, Hard, HardPerPlayerLevel * levelUps) } : new Item[0]),
				PlayerExperience = playerExperience,
				CharacterExperience = characterExperience,
			};
		}

		/// <summary>Adds the experience level by level: one step per level reached, and one for the level it stops in.</summary>
		private static object Experience(ref int level, ref int experience, int? reward, Func<int, int> required)
		{
			var rewarded = Math.Max(0, reward ?? 0);
			var steps = new List<object>();
			for (int left = rewarded; ;)
			{
				int target = required(level), before = experience, after = Math.Min(target, before + left);
				left -= after - before;
				steps.Add(new { Leveled = after == target, Level = level, ExperienceTarget = target, ExperienceBefore = before, ExperienceAfter = after });
				if (after < target)
				{
					experience = after;
					break;
				}
				level++;
				experience = 0;
				if (left == 0) break;
			}
			return new { Rewarded = rewarded, Comsumed = rewarded, Steps = steps };
		}

		#region Helpers
		private PlayerData Find(Func<PlayerData, bool> match) => _state.Players.FirstOrDefault(match);

		private PlayerData NewPlayer(Action<PlayerData> setup)
		{
			var player = new PlayerData { Id = Guid.NewGuid().ToString("N"), DisplayName = "Player " + (_state.Players.Count + 1) };
			setup(player);
			_state.Players.Add(player);
			return player;
		}

		/// <summary>Signs the connection in as the player, with a new token: the player's older sessions end.</summary>
		private void Login(Connection connection, Dictionary<string, object> answer, PlayerData player)
		{
			player.AuthToken = Guid.NewGuid().ToString("N");
			connection.Player = player;
			answer["authToken"] = player.AuthToken;
			answer["userId"] = player.Id;
			answer["displayName"] = player.DisplayName;
		}

		private static Item[] Grant(PlayerData player, Item[] items)
		{
			foreach (var item in items)
			{
				if (item.Kind == Currency) player.Wallet[item.ID] += item.Amount;
				else if (!player.Characters.ContainsKey(item.ID)) player.Characters[item.ID] = new CharacterData();
			}
			return items;
		}

		private static object Progression(PlayerData player) => new
		{
			Progression = new
			{
				Maps = player.Maps.Select(m => new
				{
					Name = m.Key,
					Stars = m.Value.Normal.Concat(m.Value.Bonus).Sum(l => l.Stars),
					Normal = new { Stars = m.Value.Normal.Sum(l => l.Stars), Levels = m.Value.Normal },
					Bonus = new { Stars = m.Value.Bonus.Sum(l => l.Stars), Levels = m.Value.Bonus },
				}),
			},
		};

		private static List<LevelData> LevelsOf(PlayerData player, string map, string levelType)
		{
			if (!player.Maps.TryGetValue(map ?? "", out var data)) player.Maps[map ?? ""] = data = new MapData();
			return levelType == "bonus" ? data.Bonus : data.Normal;
		}

		private static string CurrencyOf(GSData attributes)
		{
			var kind = attributes.GetString("Kind");
			return kind == Soft || kind == Hard ? kind : throw new Refusal("Kind", "invalid");
		}

		private static int AmountOf(GSData attributes)
		{
			var amount = attributes.GetInt("Amount") ?? 0;
			return amount > 0 ? amount : throw new Refusal("Amount", "invalid");
		}

		private static (string ID, Item[] Rewards) AchievementOf(GSData attributes)
		{
			var found = s_achievements.FirstOrDefault(a => a.ID == attributes.GetString("ID"));
			return found.ID != null ? found : throw new Refusal("ID", "not_found");
		}

		private static string CharacterOf(GSData attributes)
		{
			var kind = attributes.GetString("Kind");
			return s_characters.Contains(kind) ? kind : throw new Refusal("Kind", "invalid");
		}

		private static string BlobKindOf(GSData attributes)
		{
			var kind = attributes.GetString("Kind");
			return !string.IsNullOrEmpty(kind) ? kind : throw new Refusal("Kind", "invalid");
		}
		#endregion
	}
}
