using System.Globalization;
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Hierarchy;

namespace CYVEREX.Framework.Commands;

/// <summary>
/// Represents a command that uses the Framework's routed event system to invoke handlers
/// on multiple objects that respond to the command.
/// </summary>
/// <typeparam name="TParameter">The parameter type of the command.</typeparam>
public sealed class RoutedCommand<TParameter> : RoutedCommandBase
{
  /// <summary>
  /// Each command creates its executed and preview argument objects once, here, and keeps them for
  /// its whole life instead of allocating them per call.
  /// </summary>
  public RoutedCommand([NotNull] string name, [NotNull] System.Type ownerType, CommandRoutingStrategy routingStrategy, HierarchyRange range, bool breakIfHandled)
    : base(name, ownerType, routingStrategy, range, breakIfHandled)
  {
    ExecutedArgs = new ExecutedEventArgs<TParameter>(this);
    PreviewArgs = new PreviewExecutedEventArgs<TParameter>(this);
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="RoutedCommand{TParameter}"/> class whose routing does not break when
  /// the command is handled.
  /// </summary>
  public RoutedCommand([NotNull] string name, [NotNull] System.Type ownerType, CommandRoutingStrategy routingStrategy, HierarchyRange range)
    : this(name, ownerType, routingStrategy, range, false)
  {
  }

  /// <summary>
  /// Executes this <see cref="RoutedCommand{TParameter}"/>.
  /// </summary>
  /// <param name="target">The command target starting from.</param>
  /// <returns>
  ///   <c>True</c> if the command is handled; otherwise, <c>false</c>.
  /// </returns>
  public override bool Execute([NotNull] GameEntity target)
  {
    // Without a parameter the command runs with default(TParameter), for example null for a
    // reference type or 0 for int.
    return CommandManager.ExecuteCommand(this, target, default(TParameter));
  }

  /// <summary>
  /// Executes this <see cref="RoutedCommand{TParameter}"/>
  /// with the given parameter.
  /// </summary>
  /// <param name="target">The command target starting from.</param>
  /// <param name="parameter">The command parameter.</param>
  /// <returns>
  ///   <c>True</c> if the command is handled; otherwise, <c>false</c>.
  /// </returns>
  public bool Execute([NotNull] GameEntity target, TParameter parameter)
  {
    return CommandManager.ExecuteCommand(this, target, parameter);
  }

  /// <summary>
  /// Returns the string that represents this <see cref="RoutedCommand{TParameter}"/>.
  /// </summary>
  /// <returns>The string that represents this <see cref="RoutedCommand{TParameter}"/>.</returns>
  public override string ToString()
  {
    // The format string takes the command name as argument 0 and the short name of the parameter
    // type as argument 1.
    return string.Format(CultureInfo.CurrentCulture, ResourceStrings.LoadString(-998828889), Name, typeof(TParameter).Name);
  }

  /// <summary>
  /// These fields are readonly and set only in the constructor, so every execution of this command
  /// that uses them shares the same instance. State put on them belongs only to the execution in
  /// progress.
  /// </summary>
  [NotNull]
  internal readonly ExecutedEventArgs<TParameter> ExecutedArgs;

  [NotNull]
  internal readonly PreviewExecutedEventArgs<TParameter> PreviewArgs;
}
