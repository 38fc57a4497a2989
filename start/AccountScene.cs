using System;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using NORLAFEN.Venus;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Venus.Start
{
	/// <summary>
	/// The account and settings views of the "meta" bundle, as their slice prefabs hold them (art blank). The account
	/// view is the auth screen that the sign-in step shows a returning player without a session (AccountUI with its
	/// AccountContextManager: its close button goes on as a guest), which holds the sign-in panel (the player's UID and
	/// log out; a user name and password to log in or register; the device and Facebook logins; the dialog of an
	/// error); the main menu's account button opens it too. The settings view mutes the music and the effects through
	/// the game's AudioSystem, connects Facebook, opens the studio's page and shows the version.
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

		/// <summary>
		/// The settings view's slice, made with the Main scene, whose AudioSystem the GameController initialises: a toggle
		/// each for the music and the effects, Facebook's connect button, the external link, the version, Close. The
		/// buttons of both views click.
		/// </summary>
		public static void Build(ViewConfig accountView, ViewConfig settingsView)
		{
			var slice = ScreensScene.SlicePrefab<CloseButton>("Settings", ("_closeButton", typeof(NORLAFENButton))).GetComponent<Slice>();
			var audioSystem = GameScene.Get<AudioSystem>("Audio");
			Type muteGroup = typeof(AudioSettingsUI).GetNestedType("MuteGroup", System.Reflection.BindingFlags.NonPublic);
			foreach (var (name, group) in new[] { ("MusicToggle", "Music"), ("EffectsToggle", "SFX") })
			{
				var toggle = MenuScene.Part(slice.gameObject, name);
				ScreensScene.Fill(toggle.AddComponent<AudioSettingsUI>(), ("_slice", slice), ("_audioSystem", audioSystem), ("_toggleButton", toggle.AddComponent<ToggleButton>()),
					("_infoLabel", typeof(TextMeshProUGUI)), ("_muteGroup", Enum.Parse(muteGroup, group)));
			}

			var facebook = MenuScene.Part(slice.gameObject, "FacebookConnect");
			var helper = ScreensScene.Fill(facebook.AddComponent<FacebookHelperConfigUI>(), ("_accountSystem", GameScene.Get<AccountSystem>("Account")));
			var connect = ScreensScene.Fill(facebook.AddComponent<FacebookConnectOnlyUI>(), ("_facebookHelper", helper), ("_buttonRoot", typeof(GameObject)),
				("_connectButton", typeof(NORLAFENButton)));
			ScreensScene.Under(connect, "buttonRoot", "connectButton");

			var link = MenuScene.Part(slice.gameObject, "ExternalLink");
			var linkConfig = ScriptableObject.CreateInstance<ExternalLinkConfig>();
			linkConfig.name = "ExternalLinkConfig";
			ScreensScene.Fill(link.AddComponent<ExternalLinkUI>(), ("_config", linkConfig), ("_button", MenuScene.Pressable(link.AddComponent<NORLAFENButton>())));

			ScreensScene.Fill(MenuScene.Part(slice.gameObject, "DebugCategory").AddComponent<DebugCategoryUI>(), ("_debugCategory", typeof(GameObject)), ("_versionNumberLabel", typeof(TextMeshProUGUI)));

			settingsView.Slices.Add(slice);
			MenuScene.Popup(settingsView);
			AudioScene.AddButtonAudio(accountView, settingsView);
		}
	}
}
