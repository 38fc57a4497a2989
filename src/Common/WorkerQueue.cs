/*
 * Runs queued enumerators one at a time, stepping them on each frame's Update until a per-frame
 * time budget is spent. Enqueue adds a task in the Queued state and returns it so its State can be
 * polled. Process takes tasks in FIFO order, marks the active one Executing, and calls MoveNext
 * until it returns false; the task then becomes Done and the next one is taken.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;


namespace NORLAFEN.Common
{
    public class WorkerQueue : Components.Utilities.SingletonMonoBehaviour<WorkerQueue>
    {
        private Task _activeTask;
        private Queue<Task> _tasks = new Queue<Task>();
        private Stopwatch _stopwatch = new Stopwatch();

        // --------------------------------------------------------------------
        public float MaxTimePerIteration_ms = 2;

        // --------------------------------------------------------------------
        public bool HasQueuedWork { get => _activeTask != null || _tasks.Count > 0; }

        // --------------------------------------------------------------------
        public Task Enqueue(IEnumerator enumerator)
        {
            Task task;
            task = new Task() { Enumerator = enumerator, State = Task.TaskState.Queued };
            _tasks.Enqueue(task);
            return task;
        }

        // --------------------------------------------------------------------
        public void Process()
        {
            bool isDone = false;
            // Budget in stopwatch ticks: with a frequency of 10,000,000 ticks per second and the
            // default 2 ms, 10,000,000 × 0.002 = 20,000 ticks.
            double targetTicksToWait = Stopwatch.Frequency * (MaxTimePerIteration_ms * 0.001f);
            // Reset once per call; Start and Stop inside the loop then add up the time of all
            // steps in this frame.
            _stopwatch.Reset();
            while (!isDone && HasQueuedWork)
            {
                _stopwatch.Start();

                if (_activeTask == null)
                {
                    _activeTask = _tasks.Dequeue();
                    _activeTask.State = Task.TaskState.Executing;
                }

                // The yielded Current is never read, so yield return null does not wait for the
                // next frame; the next step may run at once.
                bool moveNextWasSuccessful = _activeTask.Enumerator.MoveNext();

                if (!moveNextWasSuccessful)
                {
                    _activeTask.State = Task.TaskState.Done;
                    _activeTask = null;
                }

                _stopwatch.Stop();

                // Checked only after a step, so each call with queued work runs at least one step,
                // and the last step may overrun the budget.
                if (_stopwatch.ElapsedTicks > targetTicksToWait)
                {
                    isDone = true;
                }
            }
        }

        private void Update()
        {
            Process();
        }

        public class Task
        {
            public enum TaskState
            {
                Queued = 0,
                Executing,
                Done,
            }

            public IEnumerator Enumerator;
            public TaskState State;
        }
    }
}
