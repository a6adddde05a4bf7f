namespace CYVEREX.Framework.UI.Templates
{
    using System;
    using Controls;
    using DependencyInjection;
    using Framework.Templates;

    /// <summary>
    ///   Represents a <see cref="ControlTemplate{TControl}" /> that will be used to
    ///   build <see cref="Control" /> instances.
    /// </summary>
    public sealed class CanvasTemplate : ControlTemplate<Control>
    {
        /// <summary>
        /// A constant identifier, shared by every CanvasTemplate instance.
        /// </summary>
        private readonly Guid _id = new Guid("{9FC96E71-C559-4982-80C0-457A830ACD84}");

        /// <summary>
        ///   Gets the unique identifier of this <see cref="CanvasTemplate" />.
        /// </summary>
        public override Guid Guid
        {
            get { return _id; }
        }

        /// <summary>
        ///   Builds the <paramref name="control" />.
        /// </summary>
        /// <param name="control"> The <see cref="Control" /> instance that should be build. </param>
        /// <param name="instanceResolver"> The <see cref="IInstanceResolver" /> that can be used to resolve services. </param>
        /// <param name="resourceDisposeManager"> The <see cref="IResourceDisposeManager" /> that can be used to allow disposing resources. </param>
        /// <param name="dataContextBinder "> A <see cref="IDataContextBinder" /> that allows setting a data context. </param>
        protected override void Build(Control control, IInstanceResolver instanceResolver,
            ref IResourceDisposeManager resourceDisposeManager,
            ref IDataContextBinder dataContextBinder)
        {
            // The default skin is stored into this template, so later builds keep it even if
            // DefaultSkin changes. With neither skin set, Build leaves the control unchanged.
            if (Skin == null && DefaultSkin != null)
                Skin = DefaultSkin;
            if (Skin != null)
                Skin.BuildSkin(control, instanceResolver);
        }
    }
}
