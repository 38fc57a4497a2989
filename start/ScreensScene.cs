using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NORLAFEN.Components.UI;
using NORLAFEN.Venus;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Venus.Start
{
	/// <summary>
	/// The screens of the scene's views, as their slice prefabs hold them (blank placeholders for the art): a screen
	/// component on its slice, its labels and buttons children named after the fields that hold them.
	/// </summary>
	public static class ScreensScene
	{
		/// <summary>The confirmation popup: its header and message, Yes/No or Ok, and the Close button.</summary>
		public static ViewConfig ConfirmationPopupView()
		{
			var popup = SlicePrefab<ConfirmationPopupUI>("ConfirmationPopup", ("_headerLabel", typeof(TextMeshProUGUI)),
				("_messageLabel", typeof(TextMeshProUGUI)), ("ButtonElements_YesNo", typeof(GameObject)), ("ButtonElements_Ok", typeof(GameObject)),
				("_yesButton", typeof(NORLAFENButton)), ("_noButton", typeof(NORLAFENButton)), ("_okButton", typeof(NORLAFENButton)), ("_closeButton", typeof(NORLAFENButton)));
			Under(popup, "ButtonElements_YesNo", "yesButton", "noButton");
			Under(popup, "ButtonElements_Ok", "okButton");
			return View("ConfirmationPopup", popup);
		}

		/// <summary>A view of the slices, shown and hidden at once.</summary>
		public static ViewConfig View(string name, params Component[] slices)
		{
			var view = ScriptableObject.CreateInstance<ViewConfig>();
			view.name = name;
			view.Slices.AddRange(slices.Select(s => s.GetComponent<Slice>()));
			return view;
		}

		/// <summary>
		/// A slice prefab named so, holding the screen T with its fields set: a Type value is a child object named after
		/// the field, that holds a component of that type (or is that GameObject or RectTransform). The screen's Slice
		/// fields are its slice.
		/// </summary>
		public static T SlicePrefab<T>(string name, params (string field, object value)[] fields) where T : Component
		{
			var root = EngineHost.MakePrefab(new GameObject(name));
			root.AddComponent<RectTransform>();
			var values = fields.Select(f => f.value is Type type ? Child(root.transform, f.field.TrimStart('_'), type) : f.value).ToList();
			var slice = root.AddComponent<Slice>();
			MainScene.Set(slice, "_sliceName", name);
			var screen = root.AddComponent<T>();
			foreach (var field in typeof(T).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Where(f => f.FieldType == typeof(Slice)))
			{
				field.SetValue(screen, slice);
			}
			for (int i = 0; i < fields.Length; i++)
			{
				MainScene.Set(screen, fields[i].field, values[i]);
			}
			return screen;
		}

		/// <summary>A UI child of the parent, named so: that GameObject or RectTransform, or a component of the type on it.</summary>
		public static object Child(Transform parent, string name, Type type)
		{
			var child = new GameObject(name);
			child.AddComponent<RectTransform>();
			child.transform.SetParent(parent);
			return type == typeof(GameObject) ? child : type == typeof(RectTransform) ? child.transform : (object)child.AddComponent(type);
		}

		private static void Under(Component screen, string parent, params string[] children)
		{
			foreach (string child in children)
			{
				screen.transform.Find(child).SetParent(screen.transform.Find(parent));
			}
		}

		/// <summary>Writes what the shown slices display: each slice's name, its texts and the buttons that can be clicked.</summary>
		public static void Describe(TextWriter output)
		{
			var slices = new List<Slice>();
			UnityEngine.Object.FindObjectOfType<SliceManager>()?.AddAllActiveSlices(slices);
			if (slices.Count == 0)
			{
				output.WriteLine("No view is shown.");
			}
			foreach (var slice in slices)
			{
				var texts = slice.GetComponentsInChildren<TMP_Text>().Where(t => t.text.Length > 0).Select(t => $"{t.name}: {t.text}");
				var buttons = slice.GetComponentsInChildren<Clickable>().Select(b => b.name);
				output.WriteLine($"[{slice.SliceName}] {string.Join(" | ", texts)}{(buttons.Any() ? " | buttons: " + string.Join(", ", buttons) : "")}");
			}
		}
	}
}
