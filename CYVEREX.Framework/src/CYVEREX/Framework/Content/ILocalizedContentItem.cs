/*
 * A content item that can return another, non-null content item through GetContentItem. It stays a
 * method because the matching analyser rule is suppressed.
 */
namespace CYVEREX.Framework.Content
{
    #region Using Directives

    using System.Diagnostics.CodeAnalysis;

    using TalriTia.Net.Annotations;
    using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

    #endregion

    public interface ILocalizedContentItem : IContentItem
    {
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "As designed.")]
        [NotNull]
        IContentItem GetContentItem();
    }
}
