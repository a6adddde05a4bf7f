/*
 * A binding between a target property and a source property. It reports a status, and ClearBinding
 * is the only operation it offers.
 */
namespace CYVEREX.Framework.Bindings
{
    #region Using Directives

    using TalriTia.Net.Annotations;

    #endregion

    public interface IBindingExpression
    {
        #region Public Properties

        BindingStatus Status { get; }

        [NotNull]
        DependencyProperty TargetProperty { get; }

        [NotNull]
        DependencyProperty SourceProperty { get; }

        #endregion

        #region Public Methods

        void ClearBinding();

        #endregion
    }
}
