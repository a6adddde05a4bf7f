using System.Diagnostics.CodeAnalysis;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Templates
{
    /// <summary>
    ///   Defines the methods necessary to support retet state initialization and recreate user interface.
    /// </summary>
    public interface IPlayback
    {
        /// <summary>
        ///   Gets a value indicating whether the playback user interface should be reloaded.
        /// </summary>
        bool NeedsUpdate { get; }

        /// <summary>
        ///   Gets a boolean value indicating how to interpret the playback's definition.
        ///   If value is true, the playback definition is only played on entering or leaving the states,
        ///   on applying to <see cref="Playback.OnStateEnter"/> or <see cref="Playback.OnStateLeave"/> properties.
        ///   If value is false, the playback definition is played on every update step -
        ///   incrementally in animations, or fully, if controls applying is forced.
        /// </summary>
        bool PlayedOnStateChangesOnly { get; }

        /// <summary>
        ///   Calls the initialization of the playback.
        /// </summary>
        void Play();

        /// <summary>
        ///   Stops the playing.
        /// </summary>
        /// <remarks>
        ///   When the playback is played (recursively), no state reload is performed -
        ///   whole definition is just played again immadiately.
        ///   In order the state to be alive in the next update call,
        ///   the <see cref="Play"/> methos must be called.
        /// </remarks>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords"
            , MessageId = "Stop", Justification = "Need to investigate.")]
        void Stop();

        /// <summary>
        ///   Updates all the targets of the playback.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        void Update([NotNull] GameTime gameTime);
    }
}
