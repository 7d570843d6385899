/*
 * Keeps one queue of tasks guarded by its own lock and drains it in FIFO order on one background
 * thread launched by Start. Schedule adds a task and wakes the thread, and CancelTasks empties the
 * queue. Run waits on the queue's monitor while it is empty.
 */
using System.Collections.Generic;
using System.Threading;
using BackendLibrary.Backend.TasksFolder;

namespace BackendLibrary.Backend.EngineFolder
{
    /// <summary>
    /// Runs the scheduled tasks one after another on a single background thread.
    /// </summary>
    public class TaskDispatcher
    {
        public enum State
        {
            Running,
            Stopped
        }

        private static readonly TaskDispatcher _instance = new TaskDispatcher();
        private readonly List<Task> _queue = new List<Task>();

        public static TaskDispatcher Instance()
        {
            return _instance;
        }

        public State CurrentState { get; private set; } = State.Stopped;

        public void Start()
        {
            lock (_queue)
            {
                // Checking and setting under the lock keeps a second Start from launching another
                // thread.
                if (CurrentState == State.Running)
                {
                    return;
                }
                CurrentState = State.Running;
            }
            new Thread(Run) { IsBackground = true, Name = "TaskDispatcher" }.Start();
        }

        /// <summary>
        /// A task equal to one still waiting in the queue is dropped.
        /// </summary>
        public void Schedule(Task task)
        {
            lock (_queue)
            {
                // Contains uses the task's Equals. A task already taken by Run is no longer
                // queued, so an equal one is accepted again.
                if (!_queue.Contains(task))
                {
                    _queue.Add(task);
                    Monitor.PulseAll(_queue);
                }
            }
        }

        public void CancelTasks()
        {
            lock (_queue)
            {
                _queue.Clear();
            }
        }

        private void Run()
        {
            while (true)
            {
                Task task;
                lock (_queue)
                {
                    while (_queue.Count == 0)
                    {
                        Monitor.Wait(_queue);
                    }
                    task = _queue[0];
                    _queue.RemoveAt(0);
                }
                // Wait blocks until the task completes, so tasks never overlap. A task that never
                // completes stalls the queue.
                task.DoTaskAndCatchExceptions().Wait();
            }
        }
    }
}
