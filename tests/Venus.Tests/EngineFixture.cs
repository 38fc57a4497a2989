using System;
using System.IO;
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
			EngineHost.Reset();
			EngineHost.DataFolder = Path.Combine(Path.GetTempPath(), "venus-tests", Guid.NewGuid().ToString("N"));
			EngineHost.LogSink = (message, type) => Logged.Add($"{type}: {message}");
		}

		public virtual void Dispose()
		{
			EngineHost.Reset();
		}
	}
}
