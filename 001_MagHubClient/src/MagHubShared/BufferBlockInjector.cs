/*
 * Lets code wait for a reply of a given type. WaitForResponse registers a predicate and returns a
 * task. The receive path passes each incoming message to ReleaseAwaitersAndPossiblyHandle, which
 * completes every matching waiter and says whether the message is taken. Both methods share
 * _awaiters under its lock, and cancelling the token removes the waiter and cancels its task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MagHubShared
{
    // Hands incoming messages to those waiting for a reply before they reach the usual handlers.
    public class BufferBlockInjector
    {
        private class Awaiter
        {
            public Func<object, bool> Fits;
            public bool PeekOnly;
            public Action<object> Complete;
        }

        private readonly List<Awaiter> _awaiters = new List<Awaiter>();

        public Task<T> WaitForResponse<T>(Func<T, bool> predicate, bool peekOnly, CancellationToken token)
        {
            // RunContinuationsAsynchronously keeps a waiter's continuation from running inline
            // inside the completion loop of ReleaseAwaitersAndPossiblyHandle.
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            var awaiter = new Awaiter
            {
                Fits = (msg) => msg is T response && predicate(response),
                PeekOnly = peekOnly,
                Complete = (msg) => tcs.TrySetResult((T)msg)
            };
            lock (_awaiters)
                _awaiters.Add(awaiter);
            // If the token is already cancelled, Register runs this at once, so the task is
            // cancelled before it is returned.
            token.Register(() =>
            {
                lock (_awaiters)
                    _awaiters.Remove(awaiter);
                tcs.TrySetCanceled(token);
            });
            return tcs.Task;
        }

        // Completes every awaiter the message fits. True (the message is claimed) when one of them
        // was not peekOnly.
        public bool ReleaseAwaitersAndPossiblyHandle(object message)
        {
            Awaiter[] fitting;
            lock (_awaiters)
            {
                fitting = _awaiters.Where(a => a.Fits(message)).ToArray();
                // Matched waiters leave the list before they are completed, so each waiter gets at
                // most one message, and completion runs outside the lock.
                _awaiters.RemoveAll(fitting.Contains);
            }
            foreach (var awaiter in fitting)
                awaiter.Complete(message);
            return fitting.Any(a => !a.PeekOnly);
        }
    }

    public class MagHubMessageHandlerEventArgs : EventArgs
    {
        public object Message { get; set; }
        public SemaphoreSlim ConcurrencyLimiter { get; set; }
    }
}
