using System.Collections.Generic;
using System.Linq;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using NORLAFEN.Venus;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Venus.Start
{
	/// <summary>
	/// The store, currency and characters screens of the Main scene, as their slice prefabs hold them (art blank): the
	/// energy refill popup, the not-enough-currency popup over the store, the store (its goods' headers, currency goods
	/// in grids and offer packs, both balances, Close), the characters screen (one character at a time: its name, energy
	/// cost, level and experience, its two powers, previous and next, the price and purchase button, select), and the
	/// main view's tutorials of the endless castle and of collecting characters. The menu views slide, the popups scale.
	/// </summary>
	public static class StoreScene
	{
		public static void Build()
		{
			var gameData = GameScene.Get<GameDataSystem>("GameData");
			foreach (var pet in gameData.Config.Pets)
			{
				pet.VirtualGoodShortCode = pet.ID;
			}
			var store = StoreSlice();
			var storeView = MenuScene.Menu(View("StoreView", store));
			var notEnoughCurrency = MenuScene.Popup(View("NotEnoughCurrencyView", NotEnoughCurrencySlice(gameData), store));
			MainScene.Set(notEnoughCurrency, "_isPopup", true);
			var refill = MenuScene.Popup(View("RefillEnergyView", RefillEnergySlice(gameData)));
			var characters = MenuScene.Menu(View("CharactersView", CharactersSlice(gameData)));
			AudioScene.AddButtonAudio(notEnoughCurrency, refill, characters);
			AudioScene.AddButtonAudio(StoreGoodPrefabs(store).ToArray());

			var tutorials = new[] { UnlockCastleTutorialSlice(), CollectCharactersTutorialSlice(characters) };
			MetaScene.MainView.Slices.AddRange(tutorials);
			MenuScene.Menu(MetaScene.MainView);
			AudioScene.AddButtonAudio(tutorials);
			// The run's rewards, once seen, start the step of the endless castle's tutorial.
			ScreensScene.AddScreen<TutorialStepAdder>(GameScene.Get<ViewConfig>("RewardsView").Slices[0].gameObject,
				("_accountSystem", GameScene.Get<AccountSystem>("Account")), ("_stepToAdd", TutorialStep.ExplainUnlockEndlessCastle));
		}

		private static ViewConfig View(string name, params Slice[] slices)
		{
			var view = GameScene.Get<ViewConfig>(name);
			view.Slices.AddRange(slices);
			return view;
		}

		#region Store

		/// <summary>
		/// The store: StoreSliceUI fills its content with a header per kind of good, the currency goods in a grid under
		/// theirs, the offer packs under theirs; both balances and Close (back to the view before).
		/// </summary>
		private static Slice StoreSlice()
		{
			var currency = GameScene.Get<CurrencySystem>("Currency");
			var header = ScreensScene.Prefab<StoreCategoryHeaderUI>("StoreCategoryHeader", ("_headerLabel", typeof(TextMeshProUGUI)));
			var good = ScreensScene.Prefab<StoreGoodCurrencyDisplayUI>("StoreGoodCurrency", ("_currencySystem", currency), ("_amountLabel", typeof(TextMeshProUGUI)),
				("_itemIcon", typeof(Image)), ("_priceIcon", typeof(Image)), ("_priceLabel", typeof(TextMeshProUGUI)), ("_purchaseButton", typeof(NORLAFENButton)));
			var pack = ScreensScene.Prefab<StorePackDisplayUI>("StorePack", ("_currencySystem", currency), ("_packNameLabel", typeof(TextMeshProUGUI)),
				("_item1NameLabel", typeof(TextMeshProUGUI)), ("_item2NameLabel", typeof(TextMeshProUGUI)), ("_priceLabel", typeof(TextMeshProUGUI)),
				("_priceTypeIcon", typeof(Image)), ("_purchaseButton", typeof(NORLAFENButton)));
			var grid = EngineHost.MakePrefab(new GameObject("Grid"));
			grid.AddComponent<RectTransform>();
			var store = ScreensScene.SlicePrefab<StoreSliceUI>("Store", ("_storeSystem", GameScene.Get<StoreSystem>("Store")),
				("_purchaseHelperSystem", GameScene.Get<PurchaseHelperSystem>("PurchaseHelper")), ("_scrollViewContent", typeof(RectTransform)),
				("_headerDisplay", header), ("_currencyDisplay", good), ("_packDisplay", pack), ("_gridLayoutPrefab", grid));
			var slice = store.GetComponent<Slice>();
			foreach (var type in new[] { CurrencyType.FluffyCash, CurrencyType.RigidCash })
			{
				ScreensScene.Fill(MenuScene.Part(store.gameObject, type.ToString()).AddComponent<CurrencyDisplay>(), ("_parentSlice", slice), ("_currencySystem", currency),
					("_currencyTypeToDisplay", type), ("_amountLabel", typeof(TextMeshProUGUI)), ("_currencyIcon", typeof(Image)));
			}
			Close(store);
			return slice;
		}

		private static IEnumerable<Component> StoreGoodPrefabs(Slice store)
		{
			var ui = store.GetComponent<StoreSliceUI>();
			yield return MainScene.Get<StoreGoodCurrencyDisplayUI>(ui, "_currencyDisplay");
			yield return MainScene.Get<StorePackDisplayUI>(ui, "_packDisplay");
		}

		/// <summary>The header of the popup that opens the store on the goods of a currency the player lacks.</summary>
		private static Slice NotEnoughCurrencySlice(GameDataSystem gameData) =>
			ScreensScene.SlicePrefab<NotEnoughCurrencyUI>("NotEnoughCurrency", ("_headerText", typeof(TextMeshProUGUI)), ("_gameDataSystem", gameData)).GetComponent<Slice>();

		/// <summary>The energy refill: the energy, the refill's price, the refill button (or the shop button when it cannot be afforded) and Close.</summary>
		private static Slice RefillEnergySlice(GameDataSystem gameData)
		{
			var refill = ScreensScene.SlicePrefab<RefillEnergyUI>("RefillEnergy", ("_gameDataSystem", gameData),
				("_purchaseHelperSystem", GameScene.Get<PurchaseHelperSystem>("PurchaseHelper")), ("_energySystem", GameScene.Get<EnergySystem>("Energy")),
				("_currencySystem", GameScene.Get<CurrencySystem>("Currency")), ("_confirmationPopupSystem", MetaScene.ConfirmationPopupSystem),
				("_accountSystem", GameScene.Get<AccountSystem>("Account")), ("_refillButton", typeof(NORLAFENButton)), ("_shopButton", typeof(NORLAFENButton)),
				("_priceDisplay", typeof(CurrencyPriceDisplay)), ("_energyAmountLabel", typeof(TextMeshProUGUI)));
			PriceDisplay(refill.GetComponentInChildren<CurrencyPriceDisplay>(), gameData);
			Close(refill);
			return refill.GetComponent<Slice>();
		}

		#endregion

		#region Characters

		/// <summary>
		/// The characters screen: the owned characters and those the store sells, one at a time, its model on the
		/// graphics root, the price on the purchase button, select (or selected), and Close.
		/// </summary>
		private static Slice CharactersSlice(GameDataSystem gameData)
		{
			var characters = ScreensScene.SlicePrefab<CharactersUI>("Characters", ("_accountSystem", GameScene.Get<AccountSystem>("Account")),
				("_characterInventorySystem", GameScene.Get<CharacterInventorySystem>("Characters")), ("_storeSystem", GameScene.Get<StoreSystem>("Store")),
				("_purchaseHelperSystem", GameScene.Get<PurchaseHelperSystem>("PurchaseHelper")), ("_characterNameLabel", typeof(TextMeshProUGUI)),
				("_energyCostLabel", typeof(TextMeshProUGUI)), ("_loadingSpinner", typeof(GameObject)), ("_experienceProgressBar", typeof(ProgressBar)),
				("_levelLabel", typeof(TextMeshProUGUI)), ("_experienceLabel", typeof(TextMeshProUGUI)), ("_primaryPowerInfoDisplay", typeof(PowerInfoDisplayUI)),
				("_secondaryPowerInfoDisplay", typeof(PowerInfoDisplayUI)), ("_characterGraphicsRoot", typeof(RectTransform)), ("_purchaseButton", typeof(NORLAFENButton)),
				("_selectButton", typeof(NORLAFENButton)), ("_selectedButton", typeof(NORLAFENButton)), ("_previousCharacterButton", typeof(NORLAFENButton)),
				("_nextCharacterButton", typeof(NORLAFENButton)), ("_priceDisplay", typeof(CurrencyPriceDisplay)),
				("_confirmationPopup", MainScene.Get<ViewConfig>(MetaScene.ConfirmationPopupSystem, "_popupView")));
			ScreensScene.Fill(characters.GetComponentInChildren<ProgressBar>(), ("_fillImage", typeof(Image)));
			foreach (var power in characters.GetComponentsInChildren<PowerInfoDisplayUI>())
			{
				ScreensScene.Fill(power, ("_durationLabel", typeof(TextMeshProUGUI)), ("_cooldownLabel", typeof(TextMeshProUGUI)), ("_icon", typeof(Image)));
			}
			var price = PriceDisplay(characters.GetComponentInChildren<CurrencyPriceDisplay>(), gameData);
			price.transform.SetParent(characters.transform.Find("purchaseButton"));
			Close(characters);
			return characters.GetComponent<Slice>();
		}

		/// <summary>The main view's tutorial of the endless castle: its continue button ends it and starts the one of the characters.</summary>
		private static Slice UnlockCastleTutorialSlice()
		{
			var tutorial = ScreensScene.SlicePrefab<UnlockCastleTutorial>("UnlockCastleTutorial", ("_accountSystem", GameScene.Get<AccountSystem>("Account")),
				("_continueButton", typeof(NORLAFENButton)));
			return TutorialRoot(tutorial, "continueButton");
		}

		/// <summary>The main view's tutorial of collecting characters: its button ends it and opens the characters screen.</summary>
		private static Slice CollectCharactersTutorialSlice(ViewConfig characters)
		{
			var tutorial = ScreensScene.SlicePrefab<CollectCharactersTutorialSlice>("CollectCharactersTutorial", ("_accountSystem", GameScene.Get<AccountSystem>("Account")),
				("_openCharacterScreenButton", typeof(NORLAFENButton)), ("_characterScreen", characters));
			return TutorialRoot(tutorial, "openCharacterScreenButton");
		}

		/// <summary>The tutorial's button on the root its step shows.</summary>
		private static Slice TutorialRoot(Component tutorial, string button)
		{
			var step = MenuScene.Part(tutorial.gameObject, "tutorialRoot");
			tutorial.transform.Find(button).SetParent(step.transform);
			MainScene.Set(tutorial, "_tutorialActiveRoots", new[] { step });
			return tutorial.GetComponent<Slice>();
		}

		#endregion

		/// <summary>The goods the shown slice's store displays, in its order: `click` taps a good's purchase button by its ID.</summary>
		public static IEnumerable<string> Describe(Slice slice)
		{
			var goods = slice.GetComponentsInChildren<MonoBehaviour>().Select(GoodID).Where(id => id != null).ToList();
			if (goods.Count > 0)
			{
				yield return "goods: " + string.Join(", ", goods);
			}
		}

		/// <summary>The purchase button of the shown store good of that ID.</summary>
		public static GameObject Find(string id)
		{
			var display = Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(d => GoodID(d) == id);
			return display != null ? display.transform.Find("purchaseButton").gameObject : null;
		}

		/// <summary>The ID of the good a store display shows: a currency good shows its icon, a pack its name.</summary>
		private static string GoodID(MonoBehaviour display)
		{
			switch (display)
			{
				case StoreGoodCurrencyDisplayUI currency:
					var icon = MainScene.Get<Image>(currency, "_itemIcon").sprite;
					return Goods.FirstOrDefault(g => g.Image == icon && icon != null).ID;
				case StorePackDisplayUI pack:
					string name = MainScene.Get<TextMeshProUGUI>(pack, "_packNameLabel").text;
					return Goods.FirstOrDefault(g => g.Name == name).ID;
				default:
					return null;
			}
		}

		private static StoreGood[] Goods => GameScene.Get<StoreSystem>("Store").GetAllGoods();

		private static CurrencyPriceDisplay PriceDisplay(CurrencyPriceDisplay display, GameDataSystem gameData) =>
			ScreensScene.Fill(display, ("_currencyIconImage", typeof(Image)), ("_valueText", typeof(TextMeshProUGUI)), ("_gameDataSystem", gameData));

		/// <summary>The slice's Close button: back to the view before.</summary>
		private static void Close(Component screen)
		{
			var close = (NORLAFENButton)ScreensScene.Child(screen.transform, "CloseButton", typeof(NORLAFENButton));
			ScreensScene.Fill(screen.gameObject.AddComponent<CloseButton>(), ("_slice", screen.GetComponent<Slice>()), ("_closeButton", close));
		}
	}
}
