namespace CYVEREX.Framework.Render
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
    internal class StringResources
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
                    var temp = new ResourceManager("CYVEREX.Framework.Render.StringResources", typeof(StringResources).Assembly);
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
        /// Looks up a localized string similar to The sprite state is not a state of this sprite..
        /// </summary>
        internal static string SpriteRenderer_UnexpectedSpriteStateError
        {
            get { return ResourceManager.GetString("SpriteRenderer_UnexpectedSpriteStateError", resourceCulture); }
        }
    }
}
