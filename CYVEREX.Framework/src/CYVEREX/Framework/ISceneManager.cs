/*
 * Exposes the scenes as a non-null observable collection of game objects.
 */
namespace CYVEREX.Framework
{
    #region Using Directives
    using CYVEREX.Framework.Collections;
    using CYVEREX.Framework.Hierarchy;

    using TalriTia.Net.Annotations;

    #endregion

    public interface ISceneManager
    {
        [NotNull]
        ObservableCollection<GameObject> Scenes { get; }
    }
}
