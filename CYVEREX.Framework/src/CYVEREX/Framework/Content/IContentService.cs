/*
 * Loads class-typed content either by asset name or from a typed ContentItem, and returns a
 * non-null result either way.
 */
namespace CYVEREX.Framework.Content
{
    #region Using Directives

    using TalriTia.Net.Annotations;

    #endregion
    
    public interface IContentService
    {
        #region Public Methods

        [NotNull]
        T Load<T>([NotNull] string assetName)
            where T : class;


        [NotNull]
        TContent Load<TContent>([NotNull] ContentItem<TContent> contentItem) where TContent : class;


        #endregion
    }
}
