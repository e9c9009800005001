/*
 * Exercises ThreadPoolComponent against the shared game host by queuing tasks and watching their
 * completion callbacks and worker thread. The first test records each callback's task, error and
 * thread in a blocking queue to check order, error passing and that callbacks run off the test
 * thread. The second test blocks the worker inside a task, disposes the pool, queues one more task
 * and then releases the worker to check that it exits without running that task.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using PririVo.Runtime.Support;
using Xunit;

namespace Avatar_Jetpack.Tests
{
    /// <summary>
    /// ThreadPoolComponent, which runs the game's loading and high-score fetches: tasks run in
    /// order on its worker, each completion gets the task and the error, and Dispose stops it.
    /// </summary>
    [Collection("Game")]
    public class ThreadPoolTests
    {
        GameHost host;

        public ThreadPoolTests(GameHost host)
        {
            this.host = host;
        }

        [Fact]
        public void TasksRunInOrderOffTheCallerAndCompleteWithTheirError()
        {
            // Callbacks may arrive on another thread, so a thread-safe blocking queue hands them
            // to the test in arrival order.
            BlockingCollection<Tuple<Task, Exception, int>> done = new BlockingCollection<Tuple<Task, Exception, int>>();
            TaskComplete complete = (task, error) => done.Add(Tuple.Create(task, error, Environment.CurrentManagedThreadId));
            InvalidOperationException thrown = new InvalidOperationException("task failed");
            using (ThreadPoolComponent pool = new ThreadPoolComponent(host.Game))
            {
                // The failing task is queued first: its callback must still fire, carrying the
                // same exception object, and it must not stop the next task from running.
                Task failing = pool.AddTask(() => throw thrown, complete, null);
                Task fine = pool.AddTask(() => { }, complete, null);

                Tuple<Task, Exception, int> first, second;
                // Each take waits at most five seconds, so a stuck worker fails the test instead
                // of hanging it.
                Assert.True(done.TryTake(out first, 5000), "the first task did not complete");
                Assert.True(done.TryTake(out second, 5000), "the second task did not complete");
                Assert.Same(failing, first.Item1);
                Assert.Same(thrown, first.Item2);
                Assert.Same(fine, second.Item1);
                Assert.Null(second.Item2);
                // Only the second callback's thread is compared with the test thread.
                Assert.NotEqual(Environment.CurrentManagedThreadId, second.Item3);
            }
        }

        [Fact]
        public void DisposeStopsTheWorkerOnceItsRunningTaskEnds()
        {
            Thread worker = null;
            bool ranAfterDispose = false;
            // started proves the task is running before Dispose, and release keeps it running
            // until after the extra task is queued.
            using (ManualResetEventSlim started = new ManualResetEventSlim())
            using (ManualResetEventSlim release = new ManualResetEventSlim())
            {
                ThreadPoolComponent pool = new ThreadPoolComponent(host.Game);
                pool.AddTask(() =>
                {
                    worker = Thread.CurrentThread;
                    started.Set();
                    release.Wait();
                }, null, null);
                Assert.True(started.Wait(5000), "the task did not start");
                // Disposed by hand rather than by a using block, so the order of Dispose, the
                // extra AddTask and the release is fixed.
                pool.Dispose();
                pool.AddTask(() => ranAfterDispose = true, null, null);
                release.Set();
                // Joining the recorded thread shows the worker ended and makes any write to the
                // flag visible before it is checked below.
                Assert.True(worker.Join(5000), "the worker did not stop");
            }
            Assert.False(ranAfterDispose);
        }
    }
}
