using NORLAFEN.Common;
using NORLAFEN.Venus;
using UnityEngine;
using Venus.Start;
using Venus.Tests.Meta;
using Xunit;

namespace Venus.Tests.Store
{
	/// <summary>The store, currency and characters screens of the start's scene, reached with the typed lines.</summary>
	public class StoreTests : MetaTest
	{
		[Fact]
		public void WithTheEnergySpentThePlayButtonOpensTheRefillViewWhoseRefillIsPaidAndThenTheRunStarts()
		{
			Start();
			SkipRunTutorials();
			System<EnergySystem>("_energySystem").ConsumeEnergy(20);
			Type("play 1");
			Assert.True(EngineHost.RunUntil(() => Showing("RefillEnergyView"), 60));
			Assert.Contains("[RefillEnergy] priceDisplay/valueText: 100", Screen());

			Click("refillButton");
			Click("yesButton");

			Assert.Equal((25, 400), (Account.Get.Energy, Currency.GetBalance(CurrencyType.FluffyCash)));
			Assert.Same(GameScene.PlayLevelView, Navigation.CurrentView);
			Click("PlayButton");
			Assert.True(EngineHost.RunUntil(() => GameScene.Get<RunStateMachine>("RunStateMachine").IsRunning, 300));
			Assert.Equal(20, Account.Get.Energy);
		}

		[Fact]
		public void ARevivePricedAboveTheRigidCashOpensTheStoreAndOnceAGoodIsBoughtTheRevivePopupPaysIt()
		{
			Start();
			SkipRunTutorials();
			Done(Currency.Spend(new CurrencyValue(CurrencyType.RigidCash, 10)));
			Type("play 1");
			Click("reviveButton");
			Assert.True(Showing("NotEnoughCurrencyView"));
			Assert.Contains("[NotEnoughCurrency] headerText: NOT ENOUGH RIGID GEMS", Screen());

			Click("OfferPack");
			Assert.True(EngineHost.RunUntil(() => Currency.GetBalance(CurrencyType.RigidCash) == 10));
			Click("CloseButton");
			Assert.True(Showing("ReviveView"));
			Assert.Contains("[Revive] levelNumberLabel: Level 1 |", Screen());
			Assert.Contains("revivePriceDisplay/valueText: 5 |", Screen());
			Click("reviveButton");
			Click("yesButton");

			Assert.True(EngineHost.RunUntil(() => GameScene.Get<IntVariable>("ReviveCounter").Value == 1, 600));
			Assert.Equal((5, 350), (Currency.GetBalance(CurrencyType.RigidCash), Currency.GetBalance(CurrencyType.FluffyCash)));
		}

		[Fact]
		public void TheStoreListsItsGoodsUnderTheHeaderOfTheirKindAndAGoodBoughtForSoftCurrencyReachesTheBalancesShown()
		{
			Start();
			Click("StoreButton");
			Assert.Contains("[Store] StoreCategoryHeader(Clone)/headerLabel: OFFER PACKS | StorePack(Clone)/packNameLabel: Offer pack | " +
				"StorePack(Clone)/item1NameLabel: 10 | StorePack(Clone)/item2NameLabel: 100 | StorePack(Clone)/priceLabel: 250 | " +
				"StoreCategoryHeader(Clone)/headerLabel: SHINE PACKS | StoreGoodCurrency(Clone)/amountLabel: 100 | StoreGoodCurrency(Clone)/priceLabel: €1.99 | " +
				"StoreCategoryHeader(Clone)/headerLabel: COIN PACKS | StoreGoodCurrency(Clone)/amountLabel: 2000 | StoreGoodCurrency(Clone)/priceLabel: 10 | " +
				"FluffyCash/amountLabel: 500 | RigidCash/amountLabel: 10 | goods: OfferPack, RigidPack, FluffyPack", Screen());

			Click("OfferPack");

			Assert.True(EngineHost.RunUntil(() => Screen().Contains("FluffyCash/amountLabel: 350 | RigidCash/amountLabel: 20")));
			Click("CloseButton");
			Assert.Same(MetaScene.MainView, Navigation.CurrentView);
		}

		[Fact]
		public void TheInAppPackAnswersUnpaidAndTheGameSaysThePurchaseFailed()
		{
			Start();
			Click("StoreButton");

			Click("RigidPack");

			Assert.Contains("headerLabel: PURCHASE FAILED | messageLabel: Error was: PaymentDeclined", Screen());
			Assert.Equal(10, Currency.GetBalance(CurrencyType.RigidCash));
			Click("closeButton");
			Assert.True(Showing("StoreView"));
		}

		[Fact]
		public void ACharacterTooDearOpensTheStoreThenIsBoughtForItsPriceSelectedAndPlaysTheNextRun()
		{
			Start();
			SkipRunTutorials();
			Click("CharactersButton");
			Assert.Contains("[Characters] characterNameLabel: UfoCat | energyCostLabel: 5 | levelLabel: 1 | experienceLabel: 0/500 | primaryPowerInfoDisplay/durationLabel: 5 | primaryPowerInfoDisplay/cooldownLabel: 10 | secondaryPowerInfoDisplay/durationLabel: 5 | secondaryPowerInfoDisplay/cooldownLabel: 10 | buttons: selectedButton, nextCharacterButton", Screen());
			Click("nextCharacterButton");
			Assert.Contains("characterNameLabel: Dog | energyCostLabel: 5 | levelLabel: 1 | primaryPowerInfoDisplay/durationLabel: 5", Screen());
			Assert.Contains("priceDisplay/valueText: 1000 | buttons: purchaseButton", Screen());
			Click("purchaseButton");
			Assert.Contains("[NotEnoughCurrency] headerText: NOT ENOUGH FLUFFY COINS", Screen());
			Click("FluffyPack");
			Assert.True(EngineHost.RunUntil(() => Currency.GetBalance(CurrencyType.FluffyCash) == 2500));
			Click("CloseButton");

			Click("purchaseButton"); // the characters screen, under the popup, is still at the dog
			Assert.True(EngineHost.RunUntil(() => Characters.GetOwnedCharacter("Character_Dog").HasValue));
			Click("selectButton");

			Assert.Equal(("Character_Dog", 1500), (Account.Get.SelectedCharacterID, Currency.GetBalance(CurrencyType.FluffyCash)));
			Assert.Contains("buttons: selectedButton, previousCharacterButton, nextCharacterButton", Screen());
			Click("CloseButton");
			Type("play 1");
			Click("DeclineRevive");
			Assert.True(EngineHost.RunUntil(() => Shown("Continue"), 600));
			Assert.Contains("characterNameLabel: Dog", Screen());
		}

		[Fact]
		public void TheFirstRunsRewardsStartTheCastleTutorialWhoseEndStartsTheOneThatOpensTheCharactersAndTheAccountDataKeepsBoth()
		{
			Start();
			SkipRunTutorials();
			Type("play 1");
			Click("DeclineRevive");
			Click("Continue");
			Assert.Equal(TutorialStepState.Started, Account.Get.GetTutorialState(TutorialStep.ExplainUnlockEndlessCastle));
			Assert.Contains("[UnlockCastleTutorial]  | buttons: continueButton", Screen());

			Click("continueButton");
			Assert.DoesNotContain("continueButton", Screen());
			Click("StoreButton");
			Click("CloseButton");
			Click("openCharacterScreenButton");

			Assert.True(Showing("CharactersView"));
			Restart();
			Assert.Equal((TutorialStepState.Completed, TutorialStepState.Completed),
				(Account.Get.GetTutorialState(TutorialStep.ExplainUnlockEndlessCastle), Account.Get.GetTutorialState(TutorialStep.ExplainCollectCharacters)));
		}
	}
}
