/*
 * Mutual exclusion usable from both blocking and async code, built on a SemaphoreSlim with one
 * slot. Lock and LockAsync hand back the same shared releaser, and disposing it frees the slot.
 * Each acquisition needs exactly one Dispose, because an extra Release on a semaphore capped at
 * one throws SemaphoreFullException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TELLALIX.Mobile.Core.Utility {
    public class AsyncLock {
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        public AsyncLock() {
            _releaser = new Releaser(_semaphore);
            _releaserTask = Task.FromResult<IDisposable>(_releaser);
        }

        private readonly Task<IDisposable> _releaserTask;

        private readonly IDisposable _releaser;

        /// <summary>
        /// Blocks the calling thread until the slot is free.
        /// </summary>
        public IDisposable Lock() {
            _semaphore.Wait();
            return _releaser;
        }

        /// <summary>
        /// When the wait finishes at once, this returns the cached completed task with no
        /// allocation; otherwise a continuation yields the releaser once the semaphore is acquired.
        /// </summary>
        public Task<IDisposable> LockAsync() {
            var waitTask = _semaphore.WaitAsync();
            return waitTask.IsCompleted
                ? _releaserTask
                : waitTask.ContinueWith((_, releaser) => (IDisposable) releaser,
                    _releaser, CancellationToken.None,
                    TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
        }

        private sealed class Releaser : IDisposable {
            private readonly SemaphoreSlim _semaphore;

            public Releaser(SemaphoreSlim semaphore) {
                _semaphore = semaphore;
            }

            /// <summary>
            /// Frees the single slot so the next waiter can proceed.
            /// </summary>
            public void Dispose() {
                _semaphore.Release();
            }
        }
    }
}
