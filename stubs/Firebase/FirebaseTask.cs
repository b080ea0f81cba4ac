// Stand-in for the Firebase Unity SDK (its asynchronous results): an already finished task whose continuations run at once on the caller's thread. Not the real library.
using System;
using System.Threading;

namespace Firebase
{
    /// <summary>
    /// What the stand-in's *Async calls return in place of System.Threading.Tasks.Task: it is
    /// finished when returned, and ContinueWith runs the continuation at once on the calling
    /// thread (a real Task would run it on a pool thread, racing the player loop). A continuation
    /// is skipped when its token is already cancelled. An exception thrown by a continuation is
    /// logged with Debug.LogError and kept in the returned task, as a Task keeps it.
    /// </summary>
    public class FirebaseTask
    {
        private readonly AggregateException exception;
        private readonly bool canceled;

        protected FirebaseTask(Exception error, bool canceled)
        {
            exception = error == null ? null : error as AggregateException ?? new AggregateException(error);
            this.canceled = canceled;
        }

        internal static FirebaseTask Done() { return new FirebaseTask(null, false); }
        internal static FirebaseTask Failed(Exception error) { return new FirebaseTask(error, false); }
        internal static FirebaseTask Canceled() { return new FirebaseTask(null, true); }

        public bool IsCompleted { get { return true; } }
        public bool IsFaulted { get { return exception != null; } }
        public bool IsCanceled { get { return canceled; } }
        public AggregateException Exception { get { return exception; } }

        internal static FirebaseTask Run(Action body, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return Canceled();
            }
            try
            {
                body();
                return Done();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[Firebase] continuation threw: " + e);
                return Failed(e);
            }
        }
    }

    /// <summary>A finished FirebaseTask with a result (Result throws if it faulted or was canceled).</summary>
    public class FirebaseTask<T> : FirebaseTask
    {
        private readonly T result;

        private FirebaseTask(T result, Exception error, bool canceled) : base(error, canceled)
        {
            this.result = result;
        }

        internal static FirebaseTask<T> FromResult(T result) { return new FirebaseTask<T>(result, null, false); }
        internal static new FirebaseTask<T> Failed(Exception error) { return new FirebaseTask<T>(default(T), error, false); }

        public T Result
        {
            get
            {
                if (IsFaulted) throw Exception;
                if (IsCanceled) throw new AggregateException(new OperationCanceledException());
                return result;
            }
        }

        public FirebaseTask ContinueWith(Action<FirebaseTask<T>> continuation)
        {
            return ContinueWith(continuation, CancellationToken.None);
        }

        public FirebaseTask ContinueWith(Action<FirebaseTask<T>> continuation, CancellationToken cancellationToken)
        {
            return Run(() => continuation(this), cancellationToken);
        }
    }
}
