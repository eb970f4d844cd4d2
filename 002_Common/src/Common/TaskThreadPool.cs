/*
 * Runs queued work on at most ConcurrentTasks background threads. Enqueue wraps a function in an
 * unstarted Task, adds it to TaskQueue and signals AddItemEvent. A long-running ThreadRunner loop
 * wakes on that signal and, under the threadsActive lock, starts a worker for each free slot while
 * work is waiting. Each worker runs its first task and then keeps taking from the shared queue
 * until it has been idle for IdleThreadStandby or the pool is cancelled, and then frees its slot.
 * Dispose only signals: it cancels, closes the queue and wakes the runner.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading.Tasks;


namespace Common
{
    public class TaskThreadPool : IDisposable
    {
        Dictionary<int, Thread> threadsActive;
        BlockingCollection<Task> TaskQueue;
        Int32 ConcurrentTasks;
        string TaskName;
        TimeSpan IdleThreadStandby;
        AutoResetEvent AddItemEvent;
        System.Threading.CancellationTokenSource _RunnerThreadCancellation;
        public TaskThreadPool(string name, Int32 concurrentTasks, TimeSpan idleThreadStandby = default(TimeSpan))
        {
            IdleThreadStandby = idleThreadStandby;
            TaskName = name;
            ConcurrentTasks = concurrentTasks;
            TaskQueue = new BlockingCollection<Task>();
            threadsActive = new Dictionary<int, Thread>();
            _RunnerThreadCancellation = new System.Threading.CancellationTokenSource();
            AddItemEvent = new AutoResetEvent(false);
            Task.Factory.StartNew(ThreadRunner, TaskCreationOptions.LongRunning);
        }

        void ThreadRunner()
        {
            ThreadNaming.SetThreadName(TaskName + @"ThreadRunner");
            using var tryAgain = new AutoResetEvent(false);
            while (!_RunnerThreadCancellation.IsCancellationRequested)
            {
                // Several Enqueue calls made before this wait collapse into one wake-up; the inner
                // loop fills the free slots, and busy workers take the rest from the queue.
                AddItemEvent.WaitOne();//Wait for somebody to wake us up
                tryAgain.WaitOne(TimeSpan.FromMilliseconds(10));//but don't run too often, slightly throttle things
                // ScheduleThread takes this same lock again on this thread; Monitor locks are
                // reentrant, so this does not deadlock.
                lock (threadsActive)
                {
                    while (threadsActive.Count < ConcurrentTasks)
                    {
                        if (TaskQueue.Count <= 0) break;
                        Task nextTask;
                        if (TaskQueue.TryTake(out nextTask))
                        {
                            ScheduleThread(nextTask);
                        }
                    }
                }
            }
        }

        void QueueThreadLoop(int threadNumber, Task firstTask)
        {
            ThreadNaming.SetThreadName(String.Format(@"{0}Runner{1}", TaskName, threadNumber));
            // A zero IdleThreadStandby (the default) becomes -1, so TryTake waits with no limit
            // and workers only stop once the queue is closed and empty; 30 seconds would give
            // 30000.
            int maxTimeout = -1;
            if (IdleThreadStandby != default(TimeSpan))
                maxTimeout = (int)IdleThreadStandby.TotalMilliseconds;
            var nextTask = firstTask;
            try
            {
                do
                {
                    // Exceptions thrown by the function are stored in the returned Task instead of
                    // escaping this loop.
                    nextTask.RunSynchronously();
                } while (!_RunnerThreadCancellation.IsCancellationRequested && TaskQueue.TryTake(out nextTask, maxTimeout));
            }
            catch (OperationCanceledException) { }
            lock (threadsActive)
            {
                threadsActive.Remove(threadNumber);
            }
        }
        void ScheduleThread(Task task)
        {
            int threadId = 0;
            lock (threadsActive)
            {
                // Picks the lowest slot number from 1 to ConcurrentTasks not in use, which also
                // becomes the number in the thread's name.
                for (int i=1;i<=ConcurrentTasks;i++)
                {
                    if (!threadsActive.ContainsKey(i))
                    {
                        threadId=i;
                        break;
                    }
                }
            }
            var thread = new Thread(() => QueueThreadLoop(threadId, task))
            {
                IsBackground = true
            };
            thread.Start(); 
            lock (threadsActive)
            {
                threadsActive.Add(threadId, thread);
            }
        }


        public Task<T> Enqueue<T>(Func<T> function)
        {
            var task = new Task<T>(function);
            TaskQueue.Add(task);
            AddItemEvent.Set();
            return task;
        }

        public void Dispose()
        {
            _RunnerThreadCancellation.Cancel();
            TaskQueue.CompleteAdding();
            AddItemEvent.Set();//wake the runner so it sees the cancellation and exits
        }
    }
}
