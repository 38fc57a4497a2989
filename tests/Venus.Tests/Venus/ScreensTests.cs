using System;
using System.Linq;
using System.Reflection;
using NORLAFEN.Components.UI;
using NORLAFEN.Venus;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Venus.Start;
using Venus.Tests.Meta;
using Xunit;

namespace Venus.Tests.Screens
{
	/// <summary>The screens as their prefabs hold them, over the meta systems of the start.</summary>
	public class ScreensTests : MetaTest
	{
		/// <summary>
		/// A screen component on a UI object, its fields set as its prefab sets them: a Type value is a child object
		/// named after the field that holds a component of that type (or is that GameObject). A screen of the scene
		/// is on a Slice that has a navigation context.
		/// </summary>
		private static T Screen<T>(bool isPrefab, params (string field, object value)[] fields) where T : Component
		{
			var root = new GameObject(typeof(T).Name);
			root.AddComponent<RectTransform>();
			if (isPrefab) EngineHost.MakePrefab(root);
			else root.SetActive(false);
			var values = fields.Select(f => f.value is Type type ? Child(root, f.field.TrimStart('_'), type) : f.value).ToList();
			var screen = root.AddComponent<T>();
			if (!isPrefab)
			{
				var slice = root.AddComponent<Slice>();
				slice.SetNavigationContext(new NavigationContext(null));
				foreach (var field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(Slice)))
				{
					field.SetValue(screen, slice);
				}
			}
			for (int i = 0; i < fields.Length; i++) MainScene.Set(screen, fields[i].field, values[i]);
			if (!isPrefab) root.SetActive(true);
			return screen;
		}

		private static object Child(GameObject root, string name, Type type)
		{
			var child = new GameObject(name);
			child.AddComponent<RectTransform>();
			child.transform.SetParent(root.transform);
			return type == typeof(GameObject) ? child : (object)(type == typeof(RectTransform) ? child.transform : child.AddComponent(type));
		}

		private static string Text(Component screen, string child) => screen.transform.Find(child).GetComponent<TMP_Text>().text;

		[Fact]
		public void TheDebugMenuGroupsItsEntriesIntoSizedCategoriesAndAButtonShowsTheThinkingOverlayForItsTime()
		{
			var category = Screen<DebugCategoryDisplay>(true, ("_headerLabel", typeof(TextMeshProUGUI)), ("_content", typeof(VerticalLayoutGroup)));
			MainScene.Set(category, "_sizeTransform", category.transform);
			var button = Screen<DebugButtonDisplay>(true, ("_label", typeof(TextMeshProUGUI)));
			MainScene.Set(button, "_button", button.gameObject.AddComponent<NORLAFENButton>());
			var overlay = Screen<ThinkingOverlayUI>(true, ("_spinnerImage", typeof(Image)), ("_messageLabel", typeof(TextMeshProUGUI)),
				("_messageLabelBackground", typeof(GameObject)), ("_progressBar", typeof(ProgressBar)));
			MainScene.Set(overlay.ProgressBar, "_fillImage", overlay.SpinnerImage);
			var thinking = ScriptableObject.CreateInstance<ThinkingOverlaySystem>();
			MainScene.Set(thinking, "_thinkingOverlayPrefab", overlay);

			var menu = new GameObject("DebugMenu");
			menu.SetActive(false);
			var slice = menu.AddComponent<Slice>();
			menu.AddComponent<DebugStore>();
			MainScene.Set(menu.AddComponent<DebugThinkingOverlay>(), "_thinkingOverlaySystem", thinking);
			var scrollContent = (VerticalLayoutGroup)Child(menu, "ScrollContent", typeof(VerticalLayoutGroup));
			scrollContent.spacing = 5f;
			var debugMenu = menu.AddComponent<DebugMenuSlice>();
			MainScene.Set(debugMenu, "_debugCategoryPrefab", category);
			MainScene.Set(debugMenu, "_buttonDisplayPrefab", button);
			MainScene.Set(debugMenu, "_scrollViewContent", scrollContent);
			menu.SetActive(true);
			slice.Initialize();

			var categories = scrollContent.GetComponentsInChildren<DebugCategoryDisplay>();
			Assert.Equal(new[] { "Store", "Thinking Overlay" }, Array.ConvertAll(categories, c => c.CategoryName));
			// A category is its header and its buttons; the menu, each category and the spacing after it.
			Assert.Equal(100f + 100f, ((RectTransform)categories[0].transform).sizeDelta.y);
			Assert.Equal(100f + 5 * 100f, ((RectTransform)categories[1].transform).sizeDelta.y);
			Assert.Equal(205f + 605f, ((RectTransform)scrollContent.transform).sizeDelta.y);

			PointerInput.Click(categories[1].GetComponentsInChildren<NORLAFENButton>()[1].gameObject);
			Assert.True(thinking.IsShowing);
			Assert.Equal("TESTING! time: 0.5", UnityEngine.Object.FindObjectOfType<ThinkingOverlayUI>().MessageLabel.text);
			Assert.True(EngineHost.RunUntil(() => !thinking.IsShowing, 40));
			Assert.InRange(Time.time, 0.5f, 0.6f);
		}

		[Fact]
		public void TheStoreListsTheGoodsWithoutACharacterUnderTheHeaderOfTheirKind()
		{
			Start();
			var header = Screen<StoreCategoryHeaderUI>(true, ("_headerLabel", typeof(TextMeshProUGUI)));
			var good = Screen<StoreGoodCurrencyDisplayUI>(true, ("_currencySystem", Currency), ("_amountLabel", typeof(TextMeshProUGUI)),
				("_itemIcon", typeof(Image)), ("_priceIcon", typeof(Image)), ("_priceLabel", typeof(TextMeshProUGUI)), ("_purchaseButton", typeof(NORLAFENButton)));
			var grid = EngineHost.MakePrefab(new GameObject("Grid"));
			var store = Screen<StoreSliceUI>(false, ("_storeSystem", Store), ("_scrollViewContent", typeof(RectTransform)),
				("_headerDisplay", header), ("_currencyDisplay", good), ("_gridLayoutPrefab", grid));

			store.GetComponent<Slice>().PrepareShow();

			var content = store.transform.Find("scrollViewContent");
			Assert.Equal(new[] { "StoreCategoryHeaderUI(Clone)", "Grid(Clone)", "StoreCategoryHeaderUI(Clone)", "Grid(Clone)" },
				content.Cast<Transform>().Select(child => child.name));
			Assert.Equal(("SHINE PACKS", "COIN PACKS"), (Text(content.GetChild(0), "headerLabel"), Text(content.GetChild(2), "headerLabel")));
			var rigid = content.GetChild(1).GetChild(0);
			var fluffy = content.GetChild(3).GetChild(0);
			Assert.Equal(("100", false), (Text(rigid, "amountLabel"), rigid.Find("priceIcon").gameObject.activeSelf));
			Assert.Equal(("2000", "10"), (Text(fluffy, "amountLabel"), Text(fluffy, "priceLabel")));
		}

		[Fact]
		public void TheEnergyDisplayShowsTheEnergyOfItsMaximumAndTheTimeToTheNextRecharge()
		{
			Start();
			var energy = System<EnergySystem>("_energySystem");
			Account.Get.PetFoodChargeInitiatedTime = DateTime.UtcNow.AddSeconds(-15.5);
			var display = Screen<EnergyDisplayUI>(false, ("_energyVariable", typeof(EnergySystem).GetField("_energyVariable", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(energy)),
				("_energySystem", energy), ("_amountLabel", typeof(TextMeshProUGUI)), ("_energyProgressBar", typeof(ProgressBar)),
				("_timerLabel", typeof(TextMeshProUGUI)), ("_timerElements", typeof(GameObject)));
			var bar = display.GetComponentInChildren<ProgressBar>();
			MainScene.Set(bar, "_fillImage", bar.gameObject.AddComponent<Image>());
			GameObject timer = display.transform.Find("timerElements").gameObject;

			display.GetComponent<Slice>().PrepareShow();
			Assert.Equal(("20 / 25", "0:00:44", true, 0.8f), (Text(display, "amountLabel"), Text(display, "timerLabel"), timer.activeSelf, bar.Value));
			energy.ConsumeEnergy(8);
			Assert.Equal("12 / 25", Text(display, "amountLabel"));
			energy.RefillToMax();
			display.GetComponent<Slice>().UpdateSlice();
			Assert.Equal(("25 / 25", "0:00:00", false), (Text(display, "amountLabel"), Text(display, "timerLabel"), timer.activeSelf));
		}
	}
}
