using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using TalriTia.Net.Annotations;
using CYVEREX.Framework;
using CYVEREX.Framework.Hierarchy;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Templates
{
	/// <summary>
	/// Defines an abstract class for dynamic template selectors, which depends on data context type.
	/// </summary>
	/// <typeparam name="TDataContext">
	/// The type of the data context for which game entity template is selected from registered templates.
	/// </typeparam>
	/// <typeparam name="TGameEntity">
	/// The type of the game entity for which templates are selected.
	/// </typeparam>
	[UsedImplicitly( ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers )]
	public abstract class TemplateSelector<TDataContext, TGameEntity> where TGameEntity : GameEntity, new()
	{
		/// <summary>
		/// Registry keyed by template GUID, filled only through RegisterTemplate.
		/// </summary>
		private readonly Dictionary<Guid, GameEntityTemplate<TGameEntity>> templates = new Dictionary<Guid, GameEntityTemplate<TGameEntity>>();

		/// <summary>
		/// Initializes a new instance of the <see cref="TemplateSelector{TDataContext,TGameEntity}"/> class.
		/// </summary>
		protected TemplateSelector()
		{
		}

		/// <summary>
		/// When overridden in the derived classes than returns a GUID of the <see cref="GameEntityTemplate{TGameEntity}"/>
		/// appropricate for given data context.
		/// </summary>
		/// <param name="dataContext">
		/// The data context for which GUID of appropriate template is selected.
		/// </param>
		/// <returns>
		/// The GUID of the template being suitable for given data context.
		/// </returns>
		protected abstract Guid GetTemplateGuid( TDataContext dataContext );

		/// <summary>
		/// Gets the <see cref="GameEntityTemplate{TGameEntity}"/> appropricate for given data context.
		/// </summary>
		/// <param name="dataContext">
		/// The data context for which appropriate template is selected.
		/// </param>
		/// <returns>
		/// The template, suitable for given data context.
		/// </returns>
		[NotNull]
		public GameEntityTemplate<TGameEntity> GetTemplate( TDataContext dataContext )
		{
			// The derived selector must return a registered GUID. An unknown one throws
			// KeyNotFoundException from the dictionary indexer.
			return templates[GetTemplateGuid( dataContext )];
		}

		protected void RegisterTemplate( [NotNull] GameEntityTemplate<TGameEntity> template )
		{
			// Dictionary.Add throws ArgumentException on a GUID already present, so each template
			// can be registered only once per selector.
			templates.Add( template.Guid, template );
		}
	}
}
