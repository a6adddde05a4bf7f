namespace CYVEREX.Framework.GamerServices
{
    using System.Diagnostics.CodeAnalysis;
    using TalriTia.Net.Annotations;
    using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

    /// <summary>
    /// Business intelligence helper for sending stats.
    /// </summary>
    [UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
    public interface IBusinessIntelligence
    {
        /// <summary>
        /// Handles the i s_ i n_ trial m_ o de_ updated event.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", Justification = "As designed.", MessageId = "Flag")]
        void OnIsInTrialModeFlagUpdated([NotNull] string context);

        /// <summary>
        /// Handles the show marketplace event.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        void OnShowMarketplace([NotNull] string context);

        /// <summary>
        /// Handles the upsell screen canceled event.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "As designed.", MessageId = "Upsell")]
        void OnUpsellScreenCanceled([NotNull] string context);

        /// <summary>
        /// Handles the upsell screen shown event.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "As designed.", MessageId = "Upsell")]
        void OnUpsellScreenShown([NotNull] string context);

        /// <summary>
        /// Setup this instance.
        /// </summary>
        void Setup();

        /// <summary>
        /// Teardown this instance with the specified is deactivated.
        /// </summary>
        /// <param name="isDeactivated">
        /// If set to <c>true</c> [is deactivated].
        /// </param>
        void Teardown(bool isDeactivated);
    }
}
