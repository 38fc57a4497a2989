using System;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using NORLAFEN.Venus;
using UnityEngine;
using UnityEngine.UI;

namespace Venus.Start
{
	/// <summary>
	/// The account view of the "meta" bundle, as its slice prefab holds it (art blank): the auth screen that the
	/// sign-in step shows a returning player without a session (AccountUI with its AccountContextManager: its close
	/// button goes on as a guest), which holds the sign-in panel (the player's UID and log out; a user name and password
	/// to log in or register; the device and Facebook logins; the dialog of an error); the main menu's account button
	/// opens it too.
	/// </summary>
	public static class AccountScene
	{
		/// <summary>The overlay that the account view and the game show while they wait on the game server.</summary>
		public static ThinkingOverlaySystem ThinkingOverlay { get; private set; }

		/// <summary>The account view's slice, made at the bootstrap: the sign-in step may show it before the Main scene loads.</summary>
		public static void BuildAccountView(ViewConfig view, AccountSystem accountSystem, ConfirmationPopupSystem confirmationPopupSystem)
		{
			ThinkingOverlay = ScriptableObject.CreateInstance<ThinkingOverlaySystem>();
			ThinkingOverlay.name = "ThinkingOverlay";
			MainScene.Set(ThinkingOverlay, "_thinkingOverlayPrefab", GameScene.ThinkingOverlayPrefab());

			var account = ScreensScene.SlicePrefab<AccountUI>("Account", ("_accountSystem", accountSystem), ("_confirmationPopupSystem", confirmationPopupSystem),
				("_thinkingOverlaySystem", ThinkingOverlay), ("_closeButton", typeof(NORLAFENButton)), ("_createElements", typeof(GameObject)),
				("_createButton", typeof(NORLAFENButton)), ("_logoutElements", typeof(GameObject)), ("_logoutButton", typeof(NORLAFENButton)),
				("_loginElements", typeof(GameObject)), ("_loginButton", typeof(NORLAFENButton)));
			MainScene.Set(account, "_contextManager", account.gameObject.AddComponent<AccountContextManager>());
			ScreensScene.Under(account, "createElements", "createButton");
			ScreensScene.Under(account, "logoutElements", "logoutButton");
			ScreensScene.Under(account, "loginElements", "loginButton");
			MainScene.Set(account, "_toDisable", Array.ConvertAll(new[] { "createElements", "logoutElements", "loginElements" }, e => account.transform.Find(e).gameObject));

			var signIn = (GameObject)ScreensScene.Child(account.transform, "SignIn", typeof(GameObject));
			var panel = ScreensScene.Fill(signIn.AddComponent<BackendAuthenticationController>(), ("_thinkingOverlaySystem", ThinkingOverlay), ("_logoutEnabled", true),
				("_objectMask", typeof(GameObject)), ("_userContainer", typeof(GameObject)), ("_userIDText", typeof(Text)), ("_userLogoutButton", typeof(Button)),
				("_userCrendentialsContainer", typeof(GameObject)), ("_userCrendentialsUsernameInput", typeof(InputField)), ("_userCrendentialsPasswordInput", typeof(InputField)),
				("_userCrendentialsLoginButton", typeof(Button)), ("_userCrendentialsRegisterButton", typeof(Button)),
				("_deviceCrendentialsContainer", typeof(GameObject)), ("_deviceCrendentialsLoginButton", typeof(Button)),
				("_facebookCrendentialsContainer", typeof(GameObject)), ("_facebookCrendentialsLoginButton", typeof(Button)),
				("_dialogContainer", typeof(GameObject)), ("_dialogText", typeof(Text)), ("_dialogDismissButton", typeof(Button)));
			ScreensScene.Under(panel, "userContainer", "userIDText", "userLogoutButton");
			ScreensScene.Under(panel, "userCrendentialsContainer", "userCrendentialsUsernameInput", "userCrendentialsPasswordInput",
				"userCrendentialsLoginButton", "userCrendentialsRegisterButton");
			ScreensScene.Under(panel, "deviceCrendentialsContainer", "deviceCrendentialsLoginButton");
			ScreensScene.Under(panel, "facebookCrendentialsContainer", "facebookCrendentialsLoginButton");
			ScreensScene.Under(panel, "dialogContainer", "dialogText", "dialogDismissButton");

			view.Slices.Add(account.GetComponent<Slice>());
			MenuScene.Popup(view);
		}

		/// <summary>The buttons of the account view click through the Main scene's UIAudioSystem.</summary>
		public static void Build(ViewConfig accountView, ViewConfig settingsView)
		{
			AudioScene.AddButtonAudio(accountView);
		}
	}
}
