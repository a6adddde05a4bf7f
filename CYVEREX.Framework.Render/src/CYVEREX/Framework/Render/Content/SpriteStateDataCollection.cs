using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.Render.Content
{
	/// <summary>Represents a strongly typed list of <see cref="SpriteStateData" /> objects that can be accessed by index. Provides methods to search, sort, and manipulate list.</summary>
	[PublicAPI]
	[UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
	public class SpriteStateDataCollection : Collection<SpriteStateData>
	{
		#region Public Methods

		/// <summary>Validates the current collection for duplicates.</summary>
		/// <exception cref="System.InvalidOperationException">There are multiple definitions for sprite state '...' defined.</exception>
		public virtual void Validate()
		{
			// States are grouped by Name with default string equality, so the check is
			// case-sensitive, and two unnamed (null) states also count as duplicates. An empty
			// collection passes.
			foreach (var group in this.GroupBy(state => state.Name))
				if (group.Count() > 1)
					throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, @"There are multiple definitions for sprite state '{0}' defined.", group.Key));
		}

		#endregion
	}
}
