namespace CYVEREX.Framework.Commands;

using TalriTia.Net.Annotations;
using global::System;
using global::CYVEREX.Framework.Hierarchy;
using TalriTia.Net.Diagnostics;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

/// <summary>
/// Represents a command that uses the Framework's routed event system to invoke handlers
/// on multiple objects that respond to the command.
/// </summary>
public abstract class RoutedCommandBase
{
  /// <summary>
  /// Executes this <see cref="RoutedCommandBase"/> with the given target.
  /// </summary>
  /// <param name="target">The command target starting from.</param>
  /// <returns>
  ///   <c>True</c> if the command is handled; otherwise, <c>false</c>.
  /// </returns>
  public abstract bool Execute([NotNull] GameEntity target);

  /// <summary>
  /// Initializes a new instance of the <see cref="RoutedCommandBase"/> class.
  /// </summary>
  /// <param name="name">The command name.</param>
  /// <param name="ownerType">
  /// The command <see cref="Type"/> owner type.
  /// </param>
  /// <param name="routingStrategy">The command routing strategy.</param>
  /// <param name="range">The command range.</param>
  /// <param name="breakIfHandled">
  /// If this command is handled, whether or not to break
  /// the command routing.
  /// </param>
  [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "See Validate.ArgumentNotNullOrWhiteSpace method.")]
  protected RoutedCommandBase([NotNull] string name, [NotNull] global::System.Type ownerType, CommandRoutingStrategy routingStrategy, HierarchyRange range, bool breakIfHandled)
  {
    // The name must contain non-whitespace text, so null, empty and blank names are rejected. This
    // call is the validation that the CA1062 suppression above refers to.
    Validate.ArgumentNotNullOrWhiteSpace(name, ResourceStrings.LoadString(-998828288));
    // Only the owner type is checked for null. The routing strategy, range and break flag are
    // stored exactly as given, without checks.
    Validate.ArgumentNotNull(ownerType, ResourceStrings.LoadString(-998828233));
    this.name = name;
    this.ownerType = ownerType;
    this.routingStrategy = routingStrategy;
    this.range = range;
    this.breakIfHandled = breakIfHandled;
  }

  /// <summary>
  /// Gets whether or not to break the command routing if this command is handled.
  /// </summary>
  /// <value>
  ///   <c>True</c> to break the command routing if this command is handled;
  ///   otherwise, <c>false</c>.
  /// </value>
  public bool BreakIfHandled => breakIfHandled;

  /// <summary>
  /// Gets the name of this command.
  /// </summary>
  /// <value>The name of this command.</value>
  [NotNull]
  public string Name => name;

  /// <summary>
  /// Gets the command <see cref="Type"/> owner type.
  /// </summary>
  /// <value>The comamnd <see cref="Type"/> owner type.</value>
  [NotNull]
  public global::System.Type OwnerType => ownerType;

  /// <summary>
  /// Gets the command range.
  /// </summary>
  /// <value>The command range.</value>
  public HierarchyRange Range => range;

  /// <summary>
  /// Gets the command routing strategy.
  /// </summary>
  /// <value>The command routing strategy.</value>
  public CommandRoutingStrategy RoutingStrategy => routingStrategy;

  /// <summary>
  /// All command state is readonly and assigned only in the constructor. A command's name, owner
  /// type, routing strategy, range and break behaviour therefore never change after creation, and
  /// it can be shared as a static definition.
  /// </summary>
  private readonly bool breakIfHandled;
  private readonly string name;
  private readonly global::System.Type ownerType;
  private readonly HierarchyRange range;
  private readonly CommandRoutingStrategy routingStrategy;
}
