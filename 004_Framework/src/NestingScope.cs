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
  /// Уменьшает глубину вложенности.
  /// </summary>
  public void Dispose()
  {
    this.depth--;
  }
}
