using System;

using TalriTia.Net.Annotations;

using CYVEREX.Framework.DependencyInjection;

/// <summary>
/// Определяет регистрацию, создающую экземпляр через делегат с аргументом.
/// </summary>
/// <typeparam name="TParameter">Тип аргумента делегата.</typeparam>
internal sealed class TypedDelegateEntry<TParameter> : IInstanceFactory
  where TParameter : class
{
  private readonly Delegate factory;

  /// <summary>
  /// Инициализирует объект <see cref="TypedDelegateEntry{TParameter}"/>.
  /// </summary>
  /// <param name="factory">Делегат, создающий экземпляр.</param>
  public TypedDelegateEntry([NotNullAttribute] Delegate factory)
  {
    this.factory = factory;
  }

  /// <summary>
  /// Создаёт экземпляр типа <typeparamref name="TEntity"/> с передачей аргумента.
  /// </summary>
  /// <param name="resolver">Разрешитель зависимостей.</param>
  /// <param name="argument">Аргумент для передачи делегату.</param>
  public TEntity CreateInstance<TEntity, TArgument>(IInstanceResolver resolver, TArgument argument)
    where TArgument : class
  {
    var create = (Func<IInstanceResolver, TParameter, TEntity>)this.factory;
    // The step through object is needed because C# has no direct conversion between two unrelated
    // type parameters. A non-null argument that is not a TParameter throws InvalidCastException,
    // while null passes through.
    return create(resolver, (TParameter)(object)argument);
  }
}
