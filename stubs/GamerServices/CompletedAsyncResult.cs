// Part of the stand-in for Microsoft.Xna.Framework.GamerServices (XNA 4 gamer services, which MonoGame does not have).
// The asynchronous result that the stand-in's Begin... calls hand back: the operation is already over when it is made.
namespace Microsoft.Xna.Framework.GamerServices
{
    using System;
    using System.Threading;

    /// <summary>
    /// An <see cref="IAsyncResult"/> for an operation that completed synchronously.
    /// </summary>
    internal sealed class CompletedAsyncResult : IAsyncResult
    {
        private readonly object asyncState;

        private ManualResetEvent waitHandle;

        private CompletedAsyncResult(object asyncState)
        {
            this.asyncState = asyncState;
        }

        public object AsyncState
        {
            get { return this.asyncState; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get { return this.waitHandle ?? (this.waitHandle = new ManualResetEvent(true)); }
        }

        public bool CompletedSynchronously
        {
            get { return true; }
        }

        public bool IsCompleted
        {
            get { return true; }
        }

        /// <summary>
        /// Creates the result and runs the callback with it at once, as the finished operation would.
        /// </summary>
        public static IAsyncResult Complete(AsyncCallback callback, object state)
        {
            var result = new CompletedAsyncResult(state);
            if (callback != null)
            {
                callback(result);
            }

            return result;
        }
    }
}
