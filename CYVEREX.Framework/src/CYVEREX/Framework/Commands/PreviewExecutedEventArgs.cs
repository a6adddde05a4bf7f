namespace CYVEREX.Framework.Commands;

using TalriTia.Net.Annotations;

/// <summary>
/// This class contains information that is used in the event argument to
/// call a <see cref="CommandBinding"/> PreviewExecuted event handler.
/// </summary>
/// <typeparam name="TParameter">The parameter type of the command.</typeparam>
public sealed class PreviewExecutedEventArgs<TParameter> : CommandEventArgs
{
  /// <summary>
  /// Routing continues by default; a PreviewExecuted handler has to set ContinueRouting to false to
  /// stop it.
  /// </summary>
  internal PreviewExecutedEventArgs([NotNull] RoutedCommand<TParameter> command)
    : base(command)
  {
    this.command = command;
    ContinueRouting = true;
  }

  /// <summary>
  /// Gets the routed command of this instance.
  /// </summary>
  /// <value>The routed command of this instance.</value>
  [UsedImplicitly]
  [NotNull]
  public RoutedCommand<TParameter> Command => command;

  /// <summary>
  /// Gets or sets whether or not to continue the command routing.
  /// </summary>
  /// <value>
  ///   <c>True</c> to continue the command routing; otherwise, <c>false</c>.
  /// </value>
  [UsedImplicitly]
  public bool ContinueRouting
  {
    get { return RoutingContinues; }
    set { RoutingContinues = value; }
  }

  /// <summary>
  /// Gets or sets the command parameter.
  /// </summary>
  /// <value>The command parameter.</value>
  [UsedImplicitly]
  public TParameter Parameter { get; set; }

  /// <summary>
  /// This clears the parameter so that a reused instance does not carry the value from the previous
  /// execution.
  /// </summary>
  internal override void ClearState()
  {
    base.ClearState();
    Parameter = default(TParameter);
  }

  /// <summary>
  /// This internal field backs ContinueRouting, so framework code can read and write it directly.
  /// </summary>
  internal bool RoutingContinues;
  private readonly RoutedCommand<TParameter> command;
}
