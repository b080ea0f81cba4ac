// Stand-in for uPromise: a small promise; Then/Fail callbacks run when it settles, or at once if it already has. Not the real library.
using System;
using System.Collections.Generic;

namespace uPromise
{
    public enum PromiseState
    {
        Pending,
        Resolved,
        Rejected,
    }

    /// <summary>
    /// A value to come. It settles once (later Resolve/Reject calls are ignored). Then runs on
    /// resolve with the value, Fail on reject with the reason; each returns a promise settled the
    /// same way once that callback has run, so Then(...).Fail(...) sees a rejection upstream.
    /// </summary>
    public class Promise
    {
        private readonly List<Action> waiting = new List<Action>();

        internal Promise()
        {
        }

        public PromiseState State { get; private set; }

        internal object Value { get; private set; }

        internal object Reason { get; private set; }

        internal void Settle(PromiseState state, object value, object reason)
        {
            if (State != PromiseState.Pending) return;
            State = state;
            Value = value;
            Reason = reason;
            var callbacks = waiting.ToArray();
            waiting.Clear();
            foreach (var callback in callbacks)
            {
                callback();
            }
        }

        internal void WhenSettled(Action callback)
        {
            if (State == PromiseState.Pending)
            {
                waiting.Add(callback);
            }
            else
            {
                callback();
            }
        }

        public Promise Fail(Action<object> onFail)
        {
            var next = new Promise();
            WhenSettled(() =>
            {
                if (State == PromiseState.Rejected)
                {
                    onFail(Reason);
                }
                next.Settle(State, Value, Reason);
            });
            return next;
        }

        /// <summary>Resolves with every value, in order, once all resolve; rejects with the first rejection.</summary>
        public static Promise<object[]> All(params Promise[] promises)
        {
            var all = new Promise<object[]>();
            var values = new object[promises.Length];
            var remaining = promises.Length;
            if (remaining == 0)
            {
                all.Settle(PromiseState.Resolved, values, null);
                return all;
            }
            for (var i = 0; i < promises.Length; i++)
            {
                var index = i;
                var promise = promises[i];
                promise.WhenSettled(() =>
                {
                    if (promise.State == PromiseState.Rejected)
                    {
                        all.Settle(PromiseState.Rejected, null, promise.Reason);
                        return;
                    }
                    values[index] = promise.Value;
                    remaining--;
                    if (remaining == 0)
                    {
                        all.Settle(PromiseState.Resolved, values, null);
                    }
                });
            }
            return all;
        }
    }

    public class Promise<T> : Promise
    {
        internal Promise()
        {
        }

        public Promise Then(Action<T> onResolved)
        {
            var next = new Promise();
            WhenSettled(() =>
            {
                if (State == PromiseState.Resolved)
                {
                    onResolved((T)Value);
                }
                next.Settle(State, Value, Reason);
            });
            return next;
        }
    }

    /// <summary>The side that settles a promise.</summary>
    public class Deferred<T>
    {
        private readonly Promise<T> promise = new Promise<T>();

        public Promise<T> Promise
        {
            get { return promise; }
        }

        public PromiseState State
        {
            get { return promise.State; }
        }

        public void Resolve(T value)
        {
            promise.Settle(PromiseState.Resolved, value, null);
        }

        public void Reject(object reason = null)
        {
            promise.Settle(PromiseState.Rejected, null, reason);
        }
    }
}
