/*
 * Disposes single non-null disposables on request, and is itself disposable.
 */
namespace CYVEREX.Framework
{
    #region Using Directives

    using System;

    using TalriTia.Net.Annotations;

    #endregion

    public interface IResourceDisposeManager : IDisposable
    {
        #region Public Methods

        void Dispose([NotNull] IDisposable disposable);

        #endregion
    }
}
