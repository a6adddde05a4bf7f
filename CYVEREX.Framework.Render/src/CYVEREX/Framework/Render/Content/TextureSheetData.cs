using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using TalriTia.Net.Annotations;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Render.Content
{
	/// <summary>The serializable texture sheet data.</summary>
	[PublicAPI]
	public sealed class TextureSheetData
	{
		#region Fields

		/// <summary>
		/// Only plain storage: the setters below accept any value, including negative sizes,
		/// without a range check.
		/// </summary>
		private int height;
		/// <summary>
		/// Padding is stored as given; nothing in this class applies it to Width or Height.
		/// </summary>
		private int padding;
		/// <summary>
		/// Stays null until SpriteFileNames is assigned. Nothing here creates a default list, so
		/// callers reading it before then get null.
		/// </summary>
		private List<string> spriteFileNames;
		private int width;

		#endregion
		#region Properties

		/// <summary>Gets or sets the height of the texture sheet.</summary>
		/// <value>The height of the texture sheet.</value>
		[XmlAttribute]
		public int Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
			}
		}

		/// <summary>Gets or sets the left and right pad used to compute the global frame width.</summary>
		/// <value>The left and right pad used to compute the global frame width.</value>
		[XmlAttribute]
		public int Padding
		{
			get
			{
				return padding;
			}
			set
			{
				padding = value;
			}
		}

		/// <summary>Gets or sets the sprite file names.</summary>
		/// <value>The sprite file names.</value>
		[NotNull]
		[SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "As designed.")]
		[SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "As designed.")]
		[XmlArray("Sprites")]
		[XmlArrayItem("FileName")]
		public List<string> SpriteFileNames
		{
			get
			{
				return spriteFileNames;
			}
			set
			{
				spriteFileNames = value;
			}
		}

		/// <summary>Gets or sets the width of the texture sheet.</summary>
		/// <value>The width of the texture sheet.</value>
		[XmlAttribute]
		public int Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		#endregion
	}
}
