using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NORLAFEN.Common;
using NORLAFEN.Components.Utilities;
using UnityEngine;
using Xunit;

namespace Venus.Tests.Core
{
	public class RandomTests
	{
		[Fact]
		public void MTRandomGenSelfTestSucceeds()
		{
			Assert.Equal("MTRandomGenTest.TestIncrement: SUCCESS", MTRandomGenTest.TestIncrement());
		}

		[Fact]
		public void NorlafenRandomIsDeterministicForASeed()
		{
			var a = new NorlafenRandom(new MTRandomGen(42, 0));
			var b = new NorlafenRandom(new MTRandomGen(42, 0));
			var first = Enumerable.Range(0, 20).Select(_ => a.Range(0, 1000)).ToArray();
			Assert.Equal(first, Enumerable.Range(0, 20).Select(_ => b.Range(0, 1000)).ToArray());
			var other = new NorlafenRandom(new MTRandomGen(43, 0));
			Assert.NotEqual(first, Enumerable.Range(0, 20).Select(_ => other.Range(0, 1000)).ToArray());
		}
	}

	public class PromiseTests : EngineTest
	{
		[Fact]
		public void DeferredSettlesOnceAndCallsThenAtOnceWhenSettled()
		{
			var deferred = new Deferred<int, string>();
			int calls = 0;
			deferred.Then(p => calls++);
			Assert.True(deferred.Pending);
			deferred.Resolve(5);
			deferred.Reject("late");
			Assert.Equal(1, calls);
			Assert.True(deferred.Resolved);
			Assert.Equal(5, deferred.Value);
			Promise<int, string> seen = null;
			deferred.Promise.Then(p => seen = p);
			Assert.Same(deferred, seen);

			var rejected = new Deferred();
			rejected.Reject();
			bool wasRejected = false;
			rejected.Promise.Then(p => wasRejected = p.Rejected);
			Assert.True(wasRejected);
		}

		[Fact]
		public void WaitGroupRejectsOnFirstRejectionAndResolvesWhenAllResolve()
		{
			var a = new Deferred<int, string>();
			var b = new Deferred<None, string>();
			var group = new WaitGroup<string>();
			group.Add(a);
			group.Add(b);
			group.Then(p => { });
			Assert.True(group.Pending);
			b.Reject("no network");
			a.Reject("second");
			Assert.True(group.Rejected);
			Assert.Equal("no network", group.Error);

			var c = new Deferred<int, string>();
			var all = new WaitGroup<string>();
			all.Add(c);
			all.Then(p => { });
			Assert.True(all.Pending);
			c.Resolve(1);
			Assert.True(all.Resolved);
		}

		private class CountdownDeferred : RunnableDeferred<int, string>
		{
			protected override IEnumerator Sequence()
			{
				yield return null;
				yield return new WaitForSeconds(0.1f);
				Resolve(Time.frameCount);
			}
		}

		private class Runner : MonoBehaviour, ICoroutineHandler
		{
			void ICoroutineHandler.StartCoroutine(IEnumerator coroutine) => StartCoroutine(coroutine);
		}

		[Fact]
		public void RunnableDeferredRunsItsSequenceThroughACoroutine()
		{
			var runner = new GameObject("runner").AddComponent<Runner>();
			var promise = new CountdownDeferred().HandleAndReturn(runner);
			Assert.True(promise.Pending);
			EngineHost.RunUntil(() => !promise.Pending, 100);
			Assert.True(promise.Resolved);
			Assert.True(promise.Value >= 6);
		}
	}

	public class WorkerQueueTests : EngineTest
	{
		private static IEnumerator Work(List<int> done, int id)
		{
			yield return null;
			done.Add(id);
		}

		[Fact]
		public void WorkerQueueRunsQueuedWorkInOrder()
		{
			var done = new List<int>();
			var first = WorkerQueue.Instance.Enqueue(Work(done, 1));
			var second = WorkerQueue.Instance.Enqueue(Work(done, 2));
			Assert.Equal(WorkerQueue.Task.TaskState.Queued, second.State);
			EngineHost.Run(2);
			Assert.Equal(new[] { 1, 2 }, done);
			Assert.Equal(WorkerQueue.Task.TaskState.Done, first.State);
			Assert.False(WorkerQueue.Instance.HasQueuedWork);
		}
	}
}
