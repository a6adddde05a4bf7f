/*
 * Wraps an Action as an IDisposable that runs the action on the first Dispose call only and
 * swallows any exception it throws.
 */
using System;
using TalriTia.Net.Annotations;

namespace CYVEREX.Framework
{
    public sealed class LambdaDisposer : IDisposable
    {
        public LambdaDisposer([NotNull] Action disposeAction)
        {
            this.disposeAction = disposeAction;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Only Dispose() calls this, always with true, so this branch is not taken.
            if (!disposing)
            {
                return;
            }

            if (disposed)
            {
                return;
            }

            // The flag is set before the action runs, so a second call or a re-entrant call from
            // inside the action does nothing.
            disposed = true;

            try
            {
                disposeAction();
            }
            catch
            {
                // Have to catch exception in the Dispose method.
            }
        }

        private readonly Action disposeAction;
        private bool disposed;
    }
}
