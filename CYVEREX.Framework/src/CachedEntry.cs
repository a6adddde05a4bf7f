using System;

using TalriTia.Net.Annotations;

using CYVEREX.Framework.DependencyInjection;

/// <summary>
/// Определяет регистрацию, запоминающую однажды созданный экземпляр.
/// </summary>
internal sealed class CachedEntry : DelegateEntry
{
  private object cachedValue;

  /// <summary>
  /// Инициализирует объект <see cref="CachedEntry"/>.
  /// </summary>
  /// <param name="factory">Делегат, создающий экземпляр.</param>
  public CachedEntry([NotNullAttribute] Delegate factory)
    : base(factory)
  {
  }

  /// <summary>
  /// Возвращает запомненный экземпляр.
  /// </summary>
  public object GetCachedValue()
  {
    return this.cachedValue;
  }

  /// <summary>
  /// Возвращает запомненный экземпляр, создавая его при первом обращении.
  /// </summary>
  /// <param name="resolver">Разрешитель зависимостей.</param>
  /// <param name="argument">Аргумент, не используемый этой регистрацией.</param>
  public override TEntity CreateInstance<TEntity, TArgument>(IInstanceResolver resolver, TArgument argument)
  {
    // A null result is not remembered, so a factory that returns null runs again on every call.
    if (this.cachedValue == null)
    {
      this.cachedValue = base.CreateInstance<TEntity, TArgument>(resolver, argument);
    }

    // One cached object serves every TEntity requested from this entry. Asking for a type it
    // cannot be cast to throws InvalidCastException.
    return (TEntity)this.cachedValue;
  }
}
