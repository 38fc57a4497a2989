using System;
using System.IO;
using NORLAFEN.Components.Utilities;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Venus.Tests
{
	/// <summary>Each test starts on an empty scene, with its own data folder.</summary>
	public abstract class EngineTest : IDisposable
	{
		protected readonly System.Collections.Generic.List<string> Logged = new System.Collections.Generic.List<string>();

		protected EngineTest()
		{
			NewScene();
			EngineHost.DataFolder = Path.Combine(Path.GetTempPath(), "venus-tests", Guid.NewGuid().ToString("N"));
			EngineHost.LogSink = (message, type) => Logged.Add($"{type}: {message}");
		}

		/// <summary>An empty scene, as a new start of the player has it: no objects, no singleton shutting down, the game's clock running.</summary>
		protected static void NewScene()
		{
			EngineHost.Reset();
			(NorlafenTime.Instance.IsPaused, NorlafenTime.Instance.BulletTimeModifier) = (false, 1f);
			typeof(SingletonMonoBehaviour).GetProperty(nameof(SingletonMonoBehaviour.IsShuttingDown)).SetValue(null, false);
		}

		public virtual void Dispose()
		{
			EngineHost.Reset();
		}
	}
}
