// Stand-in for UniTask (Cysharp.Threading.Tasks), which is not served here: awaitable tasks whose yields resume on the next frame of the UnityEngine stand-in.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming
    {
        Update
    }

    /// <summary>
    /// Completes once, with a result, an exception or a cancellation, and runs what awaits it at once.
    /// </summary>
    public class UniTaskCompletionSource<T>
    {
        private bool _isCompleted;
        private T _result;
        private ExceptionDispatchInfo _error;
        private Action _continuations;

        public UniTask<T> Task => new UniTask<T>(this);
        internal bool IsCompleted => _isCompleted;

        public bool TrySetResult(T result) => TryComplete(result, null);
        public bool TrySetException(Exception exception) => TryComplete(default, ExceptionDispatchInfo.Capture(exception));
        public bool TrySetCanceled() => TrySetException(new OperationCanceledException());

        private bool TryComplete(T result, ExceptionDispatchInfo error)
        {
            if (_isCompleted) return false;
            _isCompleted = true;
            _result = result;
            _error = error;
            Action continuations = _continuations;
            _continuations = null;
            continuations?.Invoke();
            return true;
        }

        internal void OnCompleted(Action continuation)
        {
            if (_isCompleted) continuation();
            else _continuations += continuation;
        }

        internal T GetResult()
        {
            _error?.Throw();
            return _result;
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        /// <summary>
        /// A default UniTask&lt;T&gt; has no source in this stub, so awaiting it throws
        /// NullReferenceException. In UniTask, a default value is a completed task with a default
        /// result.
        /// </summary>
        internal readonly UniTaskCompletionSource<T> Source;

        internal UniTask(UniTaskCompletionSource<T> source) => Source = source;

        public Awaiter GetAwaiter() => new Awaiter(Source);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly UniTaskCompletionSource<T> _source;

            internal Awaiter(UniTaskCompletionSource<T> source) => _source = source;

            public bool IsCompleted => _source.IsCompleted;
            public T GetResult() => _source.GetResult();
            public void OnCompleted(Action continuation) => _source.OnCompleted(continuation);
            public void UnsafeOnCompleted(Action continuation) => _source.OnCompleted(continuation);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        private static readonly UniTaskCompletionSource<bool> _completed = Completed();
        /// <summary>
        /// A default UniTask has no source in this stub, so awaiting it or calling Forget throws
        /// NullReferenceException. In UniTask, a default value is an already completed task.
        /// </summary>
        private readonly UniTask<bool> _task;

        internal UniTask(UniTask<bool> task) => _task = task;

        public static UniTask CompletedTask => new UniTask(_completed.Task);

        public UniTask<bool>.Awaiter GetAwaiter() => _task.GetAwaiter();

        public static YieldAwaitable Yield() => new YieldAwaitable(CancellationToken.None);

        public static YieldAwaitable Yield(PlayerLoopTiming timing, CancellationToken cancellationToken) => new YieldAwaitable(cancellationToken);

        /// <summary>
        /// Runs the task without awaiting it; a fault other than a cancellation is logged.
        /// </summary>
        public void Forget()
        {
            UniTaskCompletionSource<bool> source = _task.Source;
            source.OnCompleted(() =>
            {
                try { source.GetResult(); }
                catch (OperationCanceledException) { }
                catch (Exception exception) { UnityEngine.Debug.Log(exception); }
            });
        }

        private static UniTaskCompletionSource<bool> Completed()
        {
            UniTaskCompletionSource<bool> source = new UniTaskCompletionSource<bool>();
            source.TrySetResult(true);
            return source;
        }
    }

    /// <summary>
    /// Resumes on the next frame; throws there if its token was cancelled meanwhile.
    /// </summary>
    public readonly struct YieldAwaitable : ICriticalNotifyCompletion
    {
        private readonly CancellationToken _cancellationToken;

        internal YieldAwaitable(CancellationToken cancellationToken) => _cancellationToken = cancellationToken;

        public YieldAwaitable GetAwaiter() => this;
        public bool IsCompleted => false;
        public void GetResult() => _cancellationToken.ThrowIfCancellationRequested();
        public void OnCompleted(Action continuation) => PlayerLoop.Enqueue(continuation);
        public void UnsafeOnCompleted(Action continuation) => PlayerLoop.Enqueue(continuation);
    }

    /// <summary>
    /// What waits for the next frame, in the order it began to wait.
    /// </summary>
    internal static class PlayerLoop
    {
        private static List<Action> _nextFrame = new List<Action>();

        internal static void Enqueue(Action continuation) => _nextFrame.Add(continuation);

        internal static void RunFrame()
        {
            List<Action> thisFrame = _nextFrame;
            _nextFrame = new List<Action>();
            foreach (Action continuation in thisFrame) continuation();
        }

        internal static void Clear() => _nextFrame.Clear();
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        private UniTaskCompletionSource<T> _source;

        public static AsyncUniTaskMethodBuilder<T> Create() => default;

        public UniTask<T> Task => (_source ??= new UniTaskCompletionSource<T>()).Task;

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void SetResult(T result) => (_source ??= new UniTaskCompletionSource<T>()).TrySetResult(result);

        public void SetException(Exception exception) => (_source ??= new UniTaskCompletionSource<T>()).TrySetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            // The source is made before the state machine is boxed, so the box and the caller share it.
            _source ??= new UniTaskCompletionSource<T>();
            IAsyncStateMachine boxed = stateMachine;
            awaiter.OnCompleted(boxed.MoveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
            => AwaitOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct AsyncUniTaskMethodBuilder
    {
        private AsyncUniTaskMethodBuilder<bool> _inner;

        public static AsyncUniTaskMethodBuilder Create() => default;

        public UniTask Task => new UniTask(_inner.Task);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void SetResult() => _inner.SetResult(true);

        public void SetException(Exception exception) => _inner.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
            => _inner.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
            => _inner.AwaitOnCompleted(ref awaiter, ref stateMachine);
    }
}
