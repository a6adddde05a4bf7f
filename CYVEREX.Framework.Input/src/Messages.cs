namespace CYVEREX.Framework.Input
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [DebuggerNonUserCode]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Messages
    {
        private static ResourceManager resourceManager;

        private static CultureInfo resourceCulture;

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceManager, null))
                {
                    var temp = new ResourceManager("CYVEREX.Framework.Input.Messages", typeof(Messages).Assembly);
                    resourceManager = temp;
                }

                return resourceManager;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }

            set { resourceCulture = value; }
        }

        /// <summary>
        /// Looks up a localized string similar to The usage count must be greater than zero..
        /// </summary>
        internal static string InputCommandMapping_DecrementUsage_Must_be_grater_than_zero
        {
            get { return ResourceManager.GetString("InputCommandMapping_DecrementUsage_Must_be_grater_than_zero", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The gesture's device type does not match this device..
        /// </summary>
        internal static string InputDevice_GetGestureMonitor_GestureDeviceType
        {
            get { return ResourceManager.GetString("InputDevice_GetGestureMonitor_GestureDeviceType", resourceCulture); }
        }
    }
}
