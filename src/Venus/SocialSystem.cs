/*
 * Keeps a table of social identities keyed by user ID and loads profile images through a
 * memory-then-disk-then-network cache. RefreshSocialIdentities rebuilds the table from the backend
 * once its fetch settles, and GetIdentity reads from it, so lookups depend on a prior successful
 * refresh. GetProfileImage hands the identity's image URL to a lazily built RemoteTextureProvider.
 * The provider runs a coroutine on the worker queue and settles a Deferred, so callers get a
 * Promise right away while the load finishes later.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using NORLAFEN.Common;
using NORLAFEN.Venus.Backend;
using NORLAFEN.Components.Logging;
using UnityEngine;
using UnityEngine.Networking;

namespace NORLAFEN.Venus
{
	[CreateAssetMenu(menuName = "Venus/Systems/SocialSystem")]
	public class SocialSystem : ScriptableObjectSystem
	{
		#region Classes
		// ===============================================================================================================
		public class RemoteTextureProvider
		{
			public enum Error
			{
				None,
				NetworkError,
				HttpError,
				InvalidTexture
			}
		// ===============================================================================================================
			private string _directory;
			WorkerQueue _worker;
			private Dictionary<string, Texture2D> _cache = new Dictionary<string, Texture2D>();

			public RemoteTextureProvider(string directory, WorkerQueue worker)
			{
				_directory = directory;
				_worker = worker;
			}

			public Promise<Texture2D, Error> Get(string imageURL)
			{
				var deferred = new Deferred<Texture2D, Error>();
				_worker.StartCoroutine(DoGetProfileTexture(deferred, imageURL));
				return deferred.Promise;
			}

			private IEnumerator DoGetProfileTexture(Deferred<Texture2D, Error> deferred, string imageURL)
			{
				// A missing URL resolves with a null texture rather than rejecting, so callers
				// must handle a null value.
				if (imageURL == null || string.Equals(imageURL, string.Empty))
				{
					deferred.Resolve(null);
					yield break;
				}

				// The hash keys both the memory cache and the PNG filename, so the same URL finds
				// the same file across sessions.
				var cacheID = Hash(imageURL);
				if (_cache.ContainsKey(cacheID))
				{
					Log.Meta.LogFormat("Using cached image: {0} for url: {1}", cacheID, imageURL);
					deferred.Resolve(_cache[cacheID]);
					yield break;
				}

				var filename = Path.Combine(_directory, string.Format("{0}.png", cacheID));
				{
					// A file that is missing or fails to decode returns null here, and the code
					// falls through to a download.
					var texture = FetchTextureFromPNG(filename);
					if (texture != null)
					{
						Log.Meta.LogFormat("Using file cached image: {0} for url: {1}", filename, imageURL);
						_cache[cacheID] = texture;
						deferred.Resolve(texture);
						yield break;
					}
				}

				var request = UnityWebRequestTexture.GetTexture(imageURL);
				yield return request.SendWebRequest();

				// Failed requests reject without touching either cache, so a later call retries
				// the download.
				if (request.isNetworkError)
				{
					deferred.Reject(Error.NetworkError);
					yield break;
				}

				if (request.isHttpError)
				{
					deferred.Reject(Error.HttpError);
					yield break;
				}

				var texture2D = DownloadHandlerTexture.GetContent(request);
				// Unity's bool conversion treats a null or destroyed texture as false.
				if (!texture2D)
				{
					deferred.Reject(Error.InvalidTexture);
					yield break;
				}

				// The memory cache is filled before the file write, so a failed write only logs
				// and the texture still resolves.
				_cache[cacheID] = texture2D;
				if (StoreTextureAsPNG(filename, texture2D))
				{
					Log.Meta.LogFormat("Caching image as file: {0} under: {1}!", imageURL, filename);
				}
				else
				{
					Log.Meta.LogErrorFormat("Unable to cache image: {0} under: {1}, an error occurred!", imageURL, filename);
				}
				deferred.Resolve(texture2D);
			}

			/// <summary>
			/// Hex-encodes the SHA-1 of the string's UTF-16 bytes, giving 20 bytes as 40 lowercase
			/// characters; "x2" pads each byte, e.g. 10 becomes "0a".
			/// </summary>
			private static string Hash(string input)
			{
				using (var hash = new SHA1Managed())
				{
					var bytes = hash.ComputeHash(Encoding.Unicode.GetBytes(input));
					var builder = new StringBuilder();
					foreach (var b in bytes)
					{
						builder.Append(b.ToString("x2"));
					}
					return builder.ToString();
				}
			}

			private static bool StoreTextureAsPNG(string filename, Texture2D texture)
			{
				var bytes = texture.EncodeToPNG();
				if (bytes == null)
				{
					return false;
				}

				try
				{
					// Creates the cache folder on first store, since the temporary "social" folder
					// may not exist yet.
					Directory.CreateDirectory(new FileInfo(filename).Directory.FullName);
					File.WriteAllBytes(filename, bytes);
					return true;
				}
				catch (IOException e)
				{
					Log.Meta.LogException(e);
					return false;
				}
			}

			private static Texture2D FetchTextureFromPNG(string filename)
			{
				if (!File.Exists(filename))
				{
					return null;
				}

				byte[] bytes;
				try
				{
					bytes = File.ReadAllBytes(filename);
				}
				catch (IOException e)
				{
					Log.Meta.LogException(e);
					return null;
				}

				// The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded
				// image.
				var texture2D = new Texture2D(2, 2);
				if (!texture2D.LoadImage(bytes))
				{
					try
					{
						// Deleting the corrupt file makes the next request download a fresh copy
						// instead of failing to decode again.
						File.Delete(filename);
					}
					catch (IOException e)
					{
						Log.Meta.LogException(e);
					}

					return null;
				}

				return texture2D;
			}
		}

		// ===============================================================================================================
		#endregion

		private RemoteTextureProvider _profileImageProvider;
		private Dictionary<string, SocialIdentity> _identities = new Dictionary<string, SocialIdentity>();

		public SocialIdentity GetIdentity(string playerID)
		{
			// Throws KeyNotFoundException for an ID that the last successful refresh did not
			// return.
			return _identities[playerID];
		}

		public Promise<None, RefreshError> RefreshSocialIdentities()
		{
			var deferred = new Deferred<None, RefreshError>();

			BackendSystem.API.FetchSocialIdentities().Then(promise =>
			{
				if (promise.Rejected)
				{
					switch (promise.Error)
					{
						case global::NORLAFEN.Venus.Backend.Error.Timeout:
							deferred.Reject(RefreshError.Timeout);
							break;

						default:
							deferred.Reject(RefreshError.Unknown);
							break;
					}
				}
				else
				{
					// The table is cleared only on success, so a failed refresh leaves the
					// previous identities in place.
					_identities.Clear();
					var playerID = BackendSystem.API.UserID;

					foreach (var identity in promise.Value)
					{
						// Add throws if the backend lists the same UID twice.
						_identities.Add(
							identity.UID, new SocialIdentity
							{
								IsPlayer = string.Equals(playerID, identity.UID),
								ID = identity.UID,
								Name = identity.Name,
								ImageURL = identity.ImageURL,
							});
					}

					// Resolves only after every identity has been added, so GetIdentity is usable
					// once the promise settles.
					deferred.Resolve();
				}
			});

			return deferred;
		}

		public Promise<Texture2D, RemoteTextureProvider.Error> GetProfileImage(SocialIdentity identity)
		{
			if (_profileImageProvider == null)
			{
				_profileImageProvider = new RemoteTextureProvider(Path.Combine(Application.temporaryCachePath, "social"), WorkerQueue.Instance);
			}

			return _profileImageProvider.Get(identity.ImageURL);
		}
	}
}
