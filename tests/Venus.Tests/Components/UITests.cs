using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Venus.Tests.Components
{
	public class UITests : EngineTest
	{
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
