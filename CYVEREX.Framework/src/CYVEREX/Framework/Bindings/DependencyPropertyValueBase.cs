/*
 * Base for per-object property value holders. It keeps the property and a weak reference to the
 * owning object. Because the reference is weak, the holder does not keep its owner alive. Disposal
 * goes through the standard pattern to the subclass override.
 */
using System;
using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.Bindings
{
    public abstract class DependencyPropertyValueBase : IDisposable
    {
        [NotNull] private readonly WeakReference _dependencyObject;
        [NotNull] private readonly DependencyProperty _dependencyProperty;

        protected DependencyPropertyValueBase([NotNull] DependencyProperty dependencyProperty,
            [NotNull] DependencyObject dependencyObject)
        {
            _dependencyProperty = dependencyProperty;
            _dependencyObject = new WeakReference(dependencyObject);
        }

        [CanBeNull]
        [UsedImplicitly]
        public DependencyObject DependencyObject => _dependencyObject.IsAlive
            ? (DependencyObject)_dependencyObject.Target
            : null;

        [NotNull]
        [UsedImplicitly]
        public DependencyProperty DependencyProperty => _dependencyProperty;

        public void Dispose()
        {
            Dispose(true);
            // Only the explicit Dispose call reaches the subclass with disposing true.
            GC.SuppressFinalize(this);
        }

        protected abstract void Dispose(bool disposing);
    }
}
