/*
 * Keeps a registry of cancellation sources keyed by request ID. A semaphore with one slot makes
 * each add, delete, lookup and cancel run one at a time. Callers register a source with
 * AddRequest, look it up with GetTokenForRequest and drop it with DeleteRequest. CancelAllRequests
 * cancels the registered sources and empties the registry, and Dispose disposes the sources and
 * the semaphore.
 */
using Dordenor.Sdk.Abstractions.Services;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
    public class RequestCancellationManager : IRequestCancellationManager, IDisposable
    {
        /// <summary>
        /// An initial and maximum count of one makes this a lock over tokens; Wait blocks the
        /// calling thread rather than awaiting.
        /// </summary>
        private readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1, 1);
        private readonly Dictionary<Guid, CancellationTokenSource> tokens;
        private bool disposed;

        public RequestCancellationManager()
        {
            this.tokens = new Dictionary<Guid, CancellationTokenSource>();
        }

        public void AddRequest(Guid requestId, CancellationTokenSource cts)
        {
            // Guid.Empty is never stored, so GetTokenForRequest returns null for it.
            if (requestId == Guid.Empty) return;
            this.semaphoreSlim.Wait();
            try
            {
                // A repeated ID throws here; the slot is given back all the same.
                this.tokens.Add(requestId, cts);
            }
            finally
            {
                this.semaphoreSlim.Release();
            }
        }

        public void DeleteRequest(Guid requestId)
        {
            if (requestId == Guid.Empty) return;
            this.semaphoreSlim.Wait();
            if (this.tokens.TryGetValue(requestId, out _))
            {
                this.tokens.Remove(requestId);
            }
            this.semaphoreSlim.Release();
        }

        public void CancelAllRequests()
        {
            // After Dispose this returns at once, because Clean has already disposed the
            // semaphore.
            if (this.disposed) return;
            this.semaphoreSlim.Wait();
            try
            {
                // Cancel throws for a source that its owner has disposed, or when a callback
                // throws; the slot is given back all the same.
                foreach (var cancellationTokenSource in this.tokens)
                {
                    cancellationTokenSource.Value.Cancel();
                }
                // The registry is cleared only after the loop, so a Cancel that throws leaves
                // every entry in place.
                this.tokens.Clear();
            }
            finally
            {
                this.semaphoreSlim.Release();
            }
        }

        public CancellationTokenSource GetTokenForRequest(Guid requestId)
        {
            // Stays null for an unknown ID.
            CancellationTokenSource token = null;
            this.semaphoreSlim.Wait();
            if (this.tokens.ContainsKey(requestId))
            {
                token = this.tokens[requestId];
            }
            this.semaphoreSlim.Release();
            return token;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeat calls do nothing; with disposing false, Clean is skipped.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.Clean();
                }

                this.disposed = true;
            }
        }

        /// <summary>
        /// Disposes each source without cancelling it, and leaves the entries in the dictionary.
        /// </summary>
        protected virtual void Clean()
        {
            this.semaphoreSlim.Wait();
            foreach (var cancellationTokenSource in this.tokens)
            {
                cancellationTokenSource.Value.Dispose();
            }
            this.semaphoreSlim.Release();
            this.semaphoreSlim.Dispose();
        }
    }
}
