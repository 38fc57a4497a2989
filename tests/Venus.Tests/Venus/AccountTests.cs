using NORLAFEN.Venus;
using NORLAFEN.Venus.Backend;
using UnityEngine;
using Venus.Start;
using Venus.Tests.Meta;
using Xunit;

namespace Venus.Tests.Account
{
	/// <summary>The account and settings views of the start's scene: the sign-in panel, the auth screen, the audio settings.</summary>
	public class AccountTests : MetaTest
	{
		[Fact]
		public void AGuestRegistersLogsOutIsRefusedAWrongPasswordOrFacebookAndLogsInAgainAsTheSamePlayer()
		{
			Start();
			string guest = BackendSystem.API.UserID;
			Click("AccountButton");
			Assert.Equal("AccountView", View);
			Assert.Contains($"userIDText: UID: {guest} | buttons: closeButton, userLogoutButton", Screen());

			Type("click userLogoutButton", "type userCrendentialsUsernameInput ada", "type userCrendentialsPasswordInput secret", "click userCrendentialsRegisterButton", "wait 10");
			string ada = BackendSystem.API.UserID;
			Assert.NotEqual(guest, ada);
			Assert.Contains($"userIDText: UID: {ada} |", Screen());

			Type("click userLogoutButton", "type userCrendentialsPasswordInput wrong", "click userCrendentialsLoginButton", "wait 10");
			Assert.Contains("dialogContainer/dialogText: CredentialsInvalid |", Screen());
			Type("click dialogDismissButton", "click facebookCrendentialsLoginButton", "wait 10");
			Assert.Contains("dialogContainer/dialogText: FacebookAccessTokenInvalid |", Screen());
			Assert.Null(BackendSystem.API.UserID);

			Type("click dialogDismissButton", "type userCrendentialsPasswordInput secret", "click userCrendentialsLoginButton", "wait 10");
			Assert.Contains($"userIDText: UID: {ada} | buttons: closeButton, userLogoutButton", Screen());
		}

		/// <summary>The player logs out and quits; the next start's auth screen is shown, the chain waiting on it.</summary>
		private void StartWithoutASession()
		{
			Click("AccountButton");
			Assert.Equal("AccountView", View);
			Type("click userLogoutButton", "quit");
			End();
			Build();
			Assert.True(EngineHost.RunUntil(() => Shown("closeButton"), 600));
			Assert.Same(MetaScene.AccountView, Navigation.CurrentView);
			Assert.False(Bootstrapped);
		}

		[Fact]
		public void AReturningPlayerWithoutASessionGetsTheAuthScreenAndGoesOnAsTheUserItSignsInOrAsTheGuest()
		{
			Start();
			string guest = BackendSystem.API.UserID;
			StartWithoutASession();
			Type("type userCrendentialsUsernameInput bob", "type userCrendentialsPasswordInput pw", "click userCrendentialsRegisterButton", "wait 10", "click closeButton");

			Assert.True(EngineHost.RunUntil(() => Bootstrapped && Navigation.CurrentView == MetaScene.MainView, 600));
			Assert.NotEqual(guest, BackendSystem.API.UserID);

			StartWithoutASession();
			Type("click closeButton");
			Assert.True(EngineHost.RunUntil(() => Bootstrapped, 600));
			Assert.Equal(guest, BackendSystem.API.UserID);
		}

		[Fact]
		public void TheSettingsTogglesMuteTheMusicAndTheEffectsAcrossARestartAndFacebookConnectIsRefused()
		{
			Start();
			Click("SettingsButton");
			Assert.Equal("SettingsView", View);
			Assert.Contains("MusicToggle/infoLabel: On | EffectsToggle/infoLabel: On | DebugCategory/versionNumberLabel: Vers. 0.0.0", Screen());
			Type("click MusicToggle", "click EffectsToggle", "click connectButton", "wait 10");
			var audio = GameScene.Get<AudioSystem>("Audio");
			Assert.True(audio.MusicMuted && audio.SFXMuted);
			Assert.Contains(Logged, l => l.Contains("Facebook sign-in failed"));
			Assert.Contains("buttons: closeButton, MusicToggle, EffectsToggle, connectButton, ExternalLink", Screen());

			Restart();
			Assert.True(AudioScene.Mixer.GetFloat("SFXVolume", out float effects) && effects == -80f);
			Click("SettingsButton");
			Assert.Equal("SettingsView", View);
			Type("click MusicToggle");
			Assert.Contains("MusicToggle/infoLabel: On | EffectsToggle/infoLabel: Off", Screen());
			Assert.True(AudioScene.Mixer.GetFloat("MusicVolume", out float music) && music == 0f);
			Assert.False(GameScene.Get<AudioSystem>("Audio").MusicMuted);
		}
	}
}
