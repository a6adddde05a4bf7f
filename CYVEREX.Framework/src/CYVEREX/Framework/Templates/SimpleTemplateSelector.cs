using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using TalriTia.Net.Annotations;
using TalriTia.Net.Extensions;
using CYVEREX.Framework;
using CYVEREX.Framework.Hierarchy;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Templates
{
	/// <summary>
	/// Maps data context types to template GUIDs. An exact type match wins; otherwise the first
	/// registered key assignable from the type is used.
	/// </summary>
	public sealed class SimpleTemplateSelector<TDataContext, TGameEntity> : TemplateSelector<TDataContext, TGameEntity> where TGameEntity : GameEntity, new()
	{
		private readonly Dictionary<Type, Guid> templateGuids;

		/// <summary>
		/// Initializes a new instance of the <see cref="SimpleTemplateSelector{TDataContext,TGameEntity}"/> class with the
		/// specified template, which will always be selected for any data context.
		/// </summary>
		/// <param name="template">
		/// The template to be selected for any data context.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="template"/> is <c>null</c>.
		/// </exception>
		public SimpleTemplateSelector([NotNull] GameEntityTemplate<TGameEntity> template)
		{
			RegisterTemplate(template);
			templateGuids = new Dictionary<Type, Guid>
			{
				{
					typeof ( TDataContext ), template.Guid
				}
			};
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SimpleTemplateSelector{TDataContext,TGameEntity}"/> class with the
		/// specified templates, which should be selected depending on type of data context passed into
		/// <see cref="GetTemplateGuid"/> method. For given data context type, a template is selected, which is associated with
		/// data context type, which is assignable from given data context type.
		/// </summary>
		/// <param name="templates">
		/// The templates dictionary where keys are CLR data context types and values are templates.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="templates"/> is <c>null</c>.
		/// </exception>
		/// <exception cref="InvalidOperationException">
		/// The <paramref name="templates"/> contains non-derived type as a key.
		/// </exception>
		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "As designed.")]
		public SimpleTemplateSelector([NotNull] Dictionary<Type, GameEntityTemplate<TGameEntity>> templates)
		{
			var dcType = typeof ( TDataContext );

			templateGuids = new Dictionary<Type, Guid>();
			foreach ( var pair in templates )
			{
				var type = pair.Key;
				// Every key must be TDataContext or a type derived from it. Templates under
				// earlier keys are already registered when this throws.
				if ( !dcType.IsAssignableFrom( type ) )
				{
					throw new InvalidOperationException( "Non-derived type '{0}' given as a key in specified type-to-tempate dictionary.".FormatInvariant( type ) );
				}

				// Mapping one template under two keys throws, because the base registry rejects a
				// repeated GUID.
				RegisterTemplate( pair.Value );
				templateGuids.Add( type, pair.Value.Guid );
			}
		}

		/// <summary>
		/// Gets the GUID of the <see cref="GameEntityTemplate{TGameEntity}"/> appropricate for given data context.
		/// </summary>
		/// <param name="dataContext">
		/// The data context for which GUID of appropriate template is selected.
		/// </param>
		/// <returns>
		/// The GUID of the template being suitable for given data context.
		/// </returns>
		protected override Guid GetTemplateGuid( TDataContext dataContext )
		{
			// A null data context fails here, since its runtime type is needed.
			var type = dataContext.GetType();

			Guid templateGuid;
			if ( templateGuids.TryGetValue( type, out templateGuid ) )
			{
				return templateGuid;
			}

			// Dictionary enumeration order decides between several matching base types, not how
			// close each type is. With keys Base and Derived, a MoreDerived context may get either
			// template.
			foreach ( var dcType in templateGuids.Keys )
			{
				if ( !dcType.IsAssignableFrom( type ) )
				{
					continue;
				}
				return templateGuids[dcType];
			}

			throw new InvalidOperationException( "All specified data context types are not assignable from the '{0}'.".FormatInvariant( type ) );
		}
	}
}
