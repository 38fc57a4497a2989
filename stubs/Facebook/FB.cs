// Stand-in for the Facebook SDK for Unity (Facebook.Unity), as far as the game's FacebookProvider calls it. Facebook
// sign-in is a service this machine does not reach: initialising works, every sign-in answers 'not logged in'.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result);

	public class AccessToken
	{
		public string TokenString { get; private set; }
	}

	public interface ILoginResult
	{
		string Error { get; }
		AccessToken AccessToken { get; }
	}

	public static class FB
	{
		private class LoginResult : ILoginResult
		{
			public string Error => "not logged in";
			public AccessToken AccessToken => null;
		}

		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate onInitComplete = null)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			callback(new LoginResult());
		}
	}
}
