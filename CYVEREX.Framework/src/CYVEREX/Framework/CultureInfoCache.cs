using System.Diagnostics.CodeAnalysis;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework;

using System;
using global::System.Collections.Generic;
using global::System.Globalization;
using global::System.Reflection;
using global::System.Resources;
using TalriTia.Net.Annotations;

/// <summary>
/// Provides service for <see cref="CultureInfo"/> in XNA.
/// </summary>
public static class CultureInfoCache
{
  /// <summary>
  /// Gets the neutral <see cref="CultureInfo"/> of 
  /// <see cref="Assembly.GetExecutingAssembly"/>.
  /// </summary>
  /// <value>
  /// The neutral <see cref="CultureInfo"/> of
  /// <see cref="Assembly.GetExecutingAssembly"/>.
  /// </value>
  [NotNull]
  public static CultureInfo NeutralResourceCulture
  {
    get
    {
      // The neutral culture is worked out on first use and then kept for the rest of the process.
      EnsureCaching();
      return neutralResourceCulture;
    }
  }

  /// <summary>
  /// Gets the <see cref="CultureInfo"/> for the given culture name.
  /// </summary>
  /// <param name="cultureName">The culture name.</param>
  /// <returns>The <see cref="CultureInfo"/> for the given culture name.</returns>
  /// <exception cref="CultureNotFoundException">
  /// The culture name is not a valid culture identifier, or the cultureName is unknown in the
  /// <see cref="CultureTypes.AllCultures"/>.
  /// </exception>
  [NotNull]
  [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.Globalization.CultureInfo.#ctor(System.String)", Justification = "CultureInfo")]
  public static CultureInfo GetCulture([CanBeNull] string cultureName)
  {
    CultureInfo result;

    // neutral culture
    if (string.IsNullOrEmpty(cultureName))
    {
      // A null or empty name means the neutral resource culture. That is the invariant culture
      // only when the assembly declares no neutral language.
      EnsureCaching();
      result = neutralResourceCulture;
    }
    else
    {
      // for the specific culture
      if (cultureInfoCache.TryGetValue(cultureName, out result))
      {
        return result;
      }

      // An unknown name throws CultureNotFoundException here, and nothing is cached. Cached
      // instances are returned on later calls, so callers can compare cultures by reference.
      result = new CultureInfo(cultureName);
      cultureInfoCache.Add(cultureName, result);
    }

    return result;
  }

  private static void EnsureCaching()
  {
    if (neutralResourceCulture != null)
    {
      return;
    }

    // The attribute is read from this framework's own assembly, not from the calling game's
    // assembly. Without the attribute, the invariant culture is used.
    var attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof (NeutralResourcesLanguageAttribute), true);
    if (attributes == null || attributes.Length == 0)
    {
      neutralResourceCulture = CultureInfo.InvariantCulture;
    }
    else
    {
      var attribute = (NeutralResourcesLanguageAttribute) attributes[0];
      if (cultureInfoCache.TryGetValue(attribute.CultureName, out neutralResourceCulture) == false)
      {
        neutralResourceCulture = new CultureInfo(attribute.CultureName);
      }
    }

    // The invariant culture has no name and is kept out of the dictionary. GetCulture returns it
    // for null or empty names through the field instead.
    if (string.IsNullOrEmpty(neutralResourceCulture.Name) == false && cultureInfoCache.ContainsKey(neutralResourceCulture.Name) == false)
    {
      cultureInfoCache.Add(neutralResourceCulture.Name, neutralResourceCulture);
    }
  }

  private static readonly Dictionary<string, CultureInfo> cultureInfoCache = new Dictionary<string, CultureInfo>();
  private static CultureInfo neutralResourceCulture;
}
