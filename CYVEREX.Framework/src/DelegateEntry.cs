using System;

using TalriTia.Net.Annotations;

using CYVEREX.Framework.DependencyInjection;

/// <summary>
/// Определяет регистрацию, создающую экземпляр через делегат.
/// </summary>
internal class DelegateEntry : IInstanceFactory
{
  private readonly Delegate factory;

  /// <summary>
  /// Инициализирует объект <see cref="DelegateEntry"/>.
  /// </summary>
  /// <param name="factory">Делегат, создающий экземпляр.</param>
  public DelegateEntry([NotNullAttribute] Delegate factory)
  {
    this.factory = factory;
  }

  /// <summary>
  /// Создаёт экземпляр типа <typeparamref name="TEntity"/>.
  /// </summary>
  /// <param name="resolver">Разрешитель зависимостей.</param>
  /// <param name="argument">Аргумент, не используемый этой регистрацией.</param>
  public virtual TEntity CreateInstance<TEntity, TArgument>([NotNullAttribute] IInstanceResolver resolver, [CanBeNullAttribute] TArgument argument)
    where TArgument : class
  {
    // The delegate must be convertible to Func<IInstanceResolver, TEntity>, or the cast throws
    // InvalidCastException. The argument is ignored by this registration.
    var create = (Func<IInstanceResolver, TEntity>)this.factory;
    return create(resolver);
  }
}
