using NORLAFEN.Components.UI;
using NORLAFEN.Venus;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Venus.Start;
using Xunit;

namespace Venus.Tests.Screens
{
	public class ScreensTests : EngineTest
	{
		/// <summary>A UI object named so, under the parent, with a component of type T.</summary>
		private static T Add<T>(string name, Transform parent = null) where T : Component
		{
			var go = new GameObject(name);
			go.AddComponent<RectTransform>();
			go.transform.SetParent(parent);
			return go.AddComponent<T>();
		}

		private static GameObject Prefab(string name)
		{
			GameObject root = EngineHost.MakePrefab(new GameObject(name));
			root.AddComponent<RectTransform>();
			return root;
		}

		[Fact]
		public void TheDebugMenuGroupsItsEntriesIntoSizedCategoriesAndAButtonShowsTheThinkingOverlayForItsTime()
		{
			GameObject categoryRoot = Prefab("Category"), buttonRoot = Prefab("Button");
			var header = Add<TextMeshProUGUI>("Header", categoryRoot.transform);
			var content = Add<VerticalLayoutGroup>("Content", categoryRoot.transform);
			var category = categoryRoot.AddComponent<DebugCategoryDisplay>();
			MainScene.Set(category, "_sizeTransform", categoryRoot.transform);
			MainScene.Set(category, "_content", content);
			MainScene.Set(category, "_headerLabel", header);
			var label = Add<TextMeshProUGUI>("Label", buttonRoot.transform);
			var button = buttonRoot.AddComponent<DebugButtonDisplay>();
			MainScene.Set(button, "_label", label);
			MainScene.Set(button, "_button", buttonRoot.AddComponent<NORLAFENButton>());

			GameObject overlayRoot = Prefab("Overlay");
			var overlay = overlayRoot.AddComponent<ThinkingOverlayUI>();
			MainScene.Set(overlay, "_spinnerImage", Add<Image>("Spinner", overlayRoot.transform));
			MainScene.Set(overlay, "_messageLabel", Add<TextMeshProUGUI>("Message", overlayRoot.transform));
			MainScene.Set(overlay, "_messageLabelBackground", new GameObject("Background"));
			var bar = Add<ProgressBar>("Bar", overlayRoot.transform);
			MainScene.Set(bar, "_fillImage", Add<Image>("Fill", bar.transform));
			MainScene.Set(overlay, "_progressBar", bar);
			var thinking = ScriptableObject.CreateInstance<ThinkingOverlaySystem>();
			MainScene.Set(thinking, "_thinkingOverlayPrefab", overlay);

			var menu = new GameObject("DebugMenu");
			menu.SetActive(false);
			var slice = menu.AddComponent<Slice>();
			menu.AddComponent<DebugStore>();
			MainScene.Set(menu.AddComponent<DebugThinkingOverlay>(), "_thinkingOverlaySystem", thinking);
			var debugMenu = menu.AddComponent<DebugMenuSlice>();
			var scrollContent = Add<VerticalLayoutGroup>("ScrollContent", menu.transform);
			scrollContent.spacing = 5f;
			MainScene.Set(debugMenu, "_debugCategoryPrefab", category);
			MainScene.Set(debugMenu, "_buttonDisplayPrefab", button);
			MainScene.Set(debugMenu, "_scrollViewContent", scrollContent);
			menu.SetActive(true);
			slice.Initialize();

			var categories = scrollContent.GetComponentsInChildren<DebugCategoryDisplay>();
			Assert.Equal(new[] { "Store", "Thinking Overlay" }, System.Array.ConvertAll(categories, c => c.CategoryName));
			// A category is its header and its buttons; the menu, each category and the spacing after it.
			Assert.Equal(100f + 100f, ((RectTransform)categories[0].transform).sizeDelta.y);
			Assert.Equal(100f + 5 * 100f, ((RectTransform)categories[1].transform).sizeDelta.y);
			Assert.Equal(205f + 605f, ((RectTransform)scrollContent.transform).sizeDelta.y);

			PointerInput.Click(categories[1].GetComponentsInChildren<NORLAFENButton>()[1].gameObject);
			Assert.True(thinking.IsShowing);
			Assert.Equal("TESTING! time: 0.5", Object.FindObjectOfType<ThinkingOverlayUI>().MessageLabel.text);
			Assert.True(EngineHost.RunUntil(() => !thinking.IsShowing, 40));
			Assert.InRange(Time.time, 0.5f, 0.6f);
		}
	}
}
