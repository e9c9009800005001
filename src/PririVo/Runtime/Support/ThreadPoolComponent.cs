using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;

namespace PririVo.Runtime.Support
{
    /// <summary>
    /// A function handed to the ThreadPoolComponent, with the completion to call after it.
    /// </summary>
    public class Task
    {
        public TaskFunction Function;
        public TaskComplete Complete;
        public object State;

        public Task(TaskFunction function, TaskComplete complete, object state)
        {
            Function = function;
            Complete = complete;
            State = state;
        }
    }

    /// <summary>
    /// Runs the added tasks, in the order they were added, on a worker thread off the main
    /// thread. Dispose stops the worker once the task it is running has finished.
    /// </summary>
    public class ThreadPoolComponent : GameComponent
    {
        Queue<Task> tasks = new Queue<Task>();
        bool running = true;

        public ThreadPoolComponent(Game game)
            : base(game)
        {
            Thread worker = new Thread(Work);
            worker.IsBackground = true;
            worker.Start();
        }

        /// <summary>
        /// Queues the function; complete, if given, is called with the task and the exception
        /// the function threw (null when it succeeded).
        /// </summary>
        public Task AddTask(TaskFunction function, TaskComplete complete, object state)
        {
            Task task = new Task(function, complete, state);
            lock (tasks)
            {
                tasks.Enqueue(task);
                Monitor.Pulse(tasks);
            }
            return task;
        }

        void Work()
        {
            while (true)
            {
                Task task;
                lock (tasks)
                {
                    while (running && tasks.Count == 0)
                        Monitor.Wait(tasks);
                    if (!running)
                        return;
                    task = tasks.Dequeue();
                }
                Exception error = null;
                try
                {
                    task.Function();
                }
                catch (Exception e)
                {
                    error = e;
                }
                if (task.Complete != null)
                    task.Complete(task, error);
            }
        }

        protected override void Dispose(bool disposing)
        {
            lock (tasks)
            {
                running = false;
                Monitor.PulseAll(tasks);
            }
            base.Dispose(disposing);
        }
    }
}
