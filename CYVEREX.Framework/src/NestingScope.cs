using System;
using System.Diagnostics;

/// <summary>
/// Определяет область вложенности, уменьшающую глубину при освобождении.
/// </summary>
[DebuggerStepThrough]
internal sealed class NestingScope : IDisposable
{
  /// <summary>
  /// Every call lowers the depth by one, including repeated calls on the same instance.
  /// </summary>
  private int depth;

  /// <summary>
  /// Raises the depth by one; <see cref="Dispose"/> lowers it again.
  /// </summary>
  public void Enter()
  {
    this.depth++;
  }

  /// <summary>
  /// Returns whether the scope has been entered and not yet left.
  /// </summary>
  /// <returns><see langword="true"/> while the depth is above zero.</returns>
  public bool IsBusy()
  {
    return this.depth > 0;
  }

  /// <summary>
  /// Уменьшает глубину вложенности.
  /// </summary>
  public void Dispose()
  {
    this.depth--;
  }
}
