namespace CYVEREX.Framework
{
    using TalriTia.Net.Annotations;


    /// <summary>Provides instances of application global counters.</summary>
    [UsedImplicitly( ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers )]
    public static class ApplicationCounters
    {
        /// <summary>Gets a counter of application FPS.</summary>
        /// <value>The instance of <see cref="UpdateRateCounter" /> used
        ///   to count an application FPS.</value>
        [NotNull]
        public static UpdateRateCounter FpsCounter
        {
            get { return _fpsCounter; }
        }

        /// <summary>Gets a counter of application UPS.</summary>
        /// <value>The instance of <see cref="UpdateRateCounter" /> used
        ///   to count an application UPS.</value>
        [NotNull]
        public static UpdateRateCounter UpsCounter
        {
            get { return _upsCounter; }
        }

        /// <summary>
        /// Both counters are created once, when the class is first used, and are readonly, so every
        /// caller shares the same instances for the application's lifetime and the getters never
        /// return null.
        /// </summary>
        private static readonly UpdateRateCounter _fpsCounter = new UpdateRateCounter( );
        private static readonly UpdateRateCounter _upsCounter = new UpdateRateCounter( );
    }
}
