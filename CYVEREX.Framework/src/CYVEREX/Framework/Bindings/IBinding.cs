/*
 * A binding as seen from its source: the binding mode, a source object that may be null, and a
 * source property that must never be null.
 */
namespace CYVEREX.Framework.Bindings
{
    #region Using Directives

    using TalriTia.Net.Annotations;

    #endregion

    [UsedImplicitly(ImplicitUseKindFlags.InstantiatedNoFixedConstructorSignature, ImplicitUseTargetFlags.WithMembers)]
    public interface IBinding
    {
        #region Public Properties

        BindingMode Mode { get; }

        [CanBeNull]
        DependencyObject Source { get; }

        [NotNull]
        DependencyProperty SourceProperty { get; }

        #endregion
    }
}
