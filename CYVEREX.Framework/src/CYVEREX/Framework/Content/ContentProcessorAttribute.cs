using System.Diagnostics.CodeAnalysis;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Content;

using System;
using TalriTia.Net.Annotations;
using TalriTia.Net.Diagnostics;

/// <summary>
/// A <see cref="Attribute"/> class to support the game content pipeline
/// for custom content types.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
[UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
public sealed class ContentProcessorAttribute : Attribute
{
  /// <summary>
  /// Gets the name of <see cref="Microsoft.Xna.Framework.Content.Pipeline.ContentProcessor"/>
  /// which optionally takes the <see cref="System.Type"/> of content.
  /// </summary>
  /// <value>
  /// The name of XNA built-in <see cref="Microsoft.Xna.Framework.Content.Pipeline.ContentProcessor"/>.
  /// </value>
  public string ContentProcessorName => contentProcessorName;

  private void SetContentProcessorName(string value)
  {
    contentProcessorName = value;
  }

  /// <summary>
  /// This stays null until it is set. Because AllowMultiple is true, a class can carry several of
  /// these attributes, each with its own processor name, including ones inherited from base
  /// classes.
  /// </summary>
  private string contentProcessorName;
}
