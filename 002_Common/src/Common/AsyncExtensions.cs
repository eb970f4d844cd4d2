/*
 * Small helpers for task-based code: naming the calling thread, an awaitable event-handler
 * delegate, and Task extensions that either copy a task's final outcome into a
 * TaskCompletionSource or pass its exception to a callback. PropagateTo and the void OnFaulted
 * attach continuations and return at once, so the caller goes on before the antecedent finishes,
 * while OnFaultedThen and the generic OnFaulted give back something to await.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Common
{
    public static class ThreadNaming
    {
        public static void SetThreadName(string name)
        {
            Thread.CurrentThread.Name = name;
        }
    }

    public delegate Task AsyncHandler<T>(object sender, T args);

    public static class TaskExtensions
    {
        /// <summary>
        /// Mirrors the final state of t into target; the TrySet calls leave a target already
        /// completed elsewhere unchanged, and a fault passes on only the first inner exception, not
        /// the AggregateException.
        /// </summary>
        public static void PropagateTo<T>(this Task<T> t, TaskCompletionSource<T> target)
        {
            t.ContinueWith(task =>
            {
                switch (task.Status)
                {
                    case TaskStatus.Canceled:
                        target.TrySetCanceled();
                        break;
                    case TaskStatus.Faulted:
                        target.TrySetException(task.Exception.InnerException);
                        break;
                    case TaskStatus.RanToCompletion:
                        target.TrySetResult(task.Result);
                        break;
                    // A continuation registered without options runs only once t has reached a
                    // final state, so one of the three cases above normally applies.
                    default:
                        Console.WriteLine("Not-expected." +
                                          task.Status);
                        break;
                }
            });
        }

        public static void OnFaulted(this Task t, Action<Exception> fail)
        {
            t.ContinueWith(task =>
            {
                fail?.Invoke(task.Exception.InnerException);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Because of OnlyOnFaulted, the returned continuation ends Canceled when t succeeds or is
        /// canceled, so awaiting it then throws TaskCanceledException.
        /// </summary>
        public static Task OnFaultedThen(this Task t, Action<Exception> fail)
        {
            return t.ContinueWith(task =>
            {
                fail?.Invoke(task.Exception.InnerException);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Await rethrows the first inner exception, and a cancellation arrives here too; in every
        /// failure case fail is called and default(T) is returned.
        /// </summary>
        public static async Task<T> OnFaulted<T>(this Task<T> t, Action<Exception> fail)
        {
            try
            {
                return await t;
            }
            catch (Exception ex)
            {
                fail?.Invoke(ex);
            }
            return default(T);
        }

        /// <summary>
        /// Reading Result through dynamic lets a Task&lt;U&gt; passed as a plain Task still hand
        /// over its value; a plain Task has no Result and lands in the catch, and a value of
        /// another type gives default, e.g. a Task&lt;int&gt; into a
        /// TaskCompletionSource&lt;long&gt; yields 0.
        /// </summary>
        public static void PropagateTo<T>(this Task t, TaskCompletionSource<T> target)
        {
            t.ContinueWith(task =>
            {
                switch (task.Status)
                {
                    case TaskStatus.Canceled:
                        target.TrySetCanceled();
                        break;
                    case TaskStatus.Faulted:
                        target.TrySetException(task.Exception.InnerException);
                        break;
                    case TaskStatus.RanToCompletion:
                        try
                        {
                            object result = ((dynamic)task).Result;
                            if (result is T)
                                target.TrySetResult((T)result);
                            else
                                target.TrySetResult(default(T));
                        }
                        catch
                        {
                            target.TrySetResult(default(T));
                        }
                        break;
                    default:
                        Console.WriteLine("Not-expected." +
                                          task.Status);
                        break;
                }
            });
        }
    }
}
