using System.Collections.Generic;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using UnityEngine;
using UnityEngine.UI;
using Venus.Start;
using Xunit;

namespace Venus.Tests.Components
{
	public class UITests : EngineTest
	{
		// A Slice prefab whose animation targets are a background and a panel.
		private static Slice SlicePrefab(string name, Slice.CacheType cacheType = Slice.CacheType.Uncached)
		{
			var root = EngineHost.MakePrefab(new GameObject(name));
			var targets = new List<RectTransform>();
			foreach (var targetName in new[] { "Background", "Panel" })
			{
				var target = new GameObject(targetName);
				target.transform.SetParent(root.transform);
				targets.Add(target.AddComponent<RectTransform>());
			}
			var animationTargets = root.AddComponent<AnimationTargets>();
			MainScene.Set(animationTargets, "_backgroundPanel", targets[0]);
			MainScene.Set(animationTargets, "_defaultPanel", targets[1]);
			MainScene.Set(animationTargets, "_allTargets", targets);
			var slice = root.AddComponent<Slice>();
			MainScene.Set(slice, "_sliceName", name);
			MainScene.Set(slice, "_cacheType", cacheType);
			MainScene.Set(slice, "_animationTargets", animationTargets);
			return slice;
		}

		[Fact]
		public void SliceManagerShowsOrdersAndHidesSlices()
		{
			var manager = new GameObject("SliceManager").AddComponent<SliceManager>();
			var context = new NavigationContext(null);
			Slice menuPrefab = SlicePrefab("Menu", Slice.CacheType.Cached), popupPrefab = SlicePrefab("Popup");

			manager.ShowSlice<Slice>(menuPrefab, null, context);
			manager.ShowSlice<Slice>(popupPrefab, null, context);
			Slice menu = manager.GetActiveSlice("Menu"), popup = manager.GetActiveSlice("Popup");
			Assert.Equal((0f, 5000f), (menu.transform.localPosition.x, popup.transform.localPosition.x));
			manager.SendToFront(menu);
			Assert.Equal((5000f, 0f), (menu.transform.localPosition.x, popup.transform.localPosition.x));

			manager.HideSlice(menu, null);
			manager.HideSlice(popup, null);
			EngineHost.Frame();
			Assert.False(menu.gameObject.activeSelf);
			Assert.True(popup == null);
			manager.ShowSlice<Slice>(menuPrefab, null, context);
			Assert.Same(menu, manager.GetActiveSlice("Menu"));
			Assert.True(menu.gameObject.activeSelf);
		}

		[Fact]
		public void StateSwitcherSavesAndAppliesStates()
		{
			var switcher = new GameObject("Switcher").AddComponent<StateSwitcher>();
			var icon = new GameObject("Icon");
			var image = icon.AddComponent<Image>();
			switcher.AddTarget(icon);
			switcher.AddState("Normal");
			image.color = Color.red;
			icon.transform.localScale = Vector3.one * 2f;
			switcher.AddState("Pressed");

			switcher.SwitchState("Normal");
			Assert.Equal((Color.white, Vector3.one), (image.color, icon.transform.localScale));
			switcher.SwitchState("Pressed");
			Assert.Equal((Color.red, Vector3.one * 2f), (image.color, icon.transform.localScale));
			switcher.DeleteState(switcher.States[1]);
			Assert.Equal(switcher.States[0].StateID, switcher.CurrentStateID);
			Assert.Equal(Color.white, image.color);
		}

		[Fact]
		public void AShowAndAHideTransitionFinishAndSignalDone()
		{
			var scale = ScriptableObject.CreateInstance<ScaleTransitionConfig>();
			MainScene.Set(scale, "_time", 0.5f);
			var slice = Object.Instantiate(SlicePrefab("Menu"));
			var panel = slice.GetAnimationTargets().DefaultTarget;
			bool isShown = false;
			var show = scale.GetShowTransition();
			show.OnDone += () => isShown = true;
			show.Initialize(slice.GetAnimationTargets());
			show.StartTransition();
			EngineHost.Run(15);
			Assert.False(isShown);
			Assert.InRange(panel.localScale.x, 0.5f, 0.99f);
			Assert.True(EngineHost.RunUntil(() => isShown, 30));
			Assert.Equal(Vector3.one, panel.localScale);

			foreach (var target in slice.GetAnimationTargets().AllTargets)
			{
				var controller = target.gameObject.AddComponent<NormalizedPositionController>();
				MainScene.Set(target.gameObject.AddComponent<NormalizedPositionPropagator>(), "_members", new[] { controller });
			}
			var slide = ScriptableObject.CreateInstance<SlideTransitionConfig>();
			MainScene.Set(slide, "_time", 0.5f);
			MainScene.Set(slide, "_slideDirection", SlideDirection.Right);
			bool isHidden = false;
			var hide = slide.GetHideTransition();
			hide.OnDone += () => isHidden = true;
			hide.Initialize(slice.GetAnimationTargets());
			hide.StartTransition();
			Assert.True(EngineHost.RunUntil(() => isHidden, 40));
			EngineHost.Frame();
			Assert.Equal(100f, panel.anchoredPosition.x);
		}

		[Fact]
		public void ACameraShakeAdvancesWithTheFramesAndSettles()
		{
			var target = new GameObject("Target").transform;
			var camera = new GameObject("Camera").AddComponent<MainCameraController>();
			camera.CurrentTransformTarget = target;
			camera.Shake();
			EngineHost.Run(5);
			Assert.NotEqual(Vector3.zero, camera.transform.position);
			EngineHost.Run(25);
			Assert.Equal(Vector3.zero, camera.transform.position);
		}
	}
}
