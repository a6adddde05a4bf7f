using TalriTia.Net.Annotations;

using CYVEREX.Framework.DependencyInjection;
using CYVEREX.Framework.DependencyInjection.Fluent;

/// <summary>
/// Определяет разрешитель зависимостей с передачей аргумента.
/// </summary>
/// <typeparam name="TEntity">Тип, для которого выполняется разрешение.</typeparam>
/// <typeparam name="TArgument">Тип передаваемого аргумента.</typeparam>
internal sealed class ArgumentResolver<TEntity, TArgument> : IFluentResolver<TEntity>
  where TEntity : class
  where TArgument : class
{
  private readonly TArgument argument;

  private readonly IInstanceResolver resolver;

  /// <summary>
  /// Инициализирует объект <see cref="ArgumentResolver{TEntity,TArgument}"/>.
  /// </summary>
  /// <param name="resolver">Разрешитель зависимостей.</param>
  /// <param name="argument">Аргумент для передачи.</param>
  public ArgumentResolver([NotNullAttribute] IInstanceResolver resolver, [NotNullAttribute] TArgument argument)
  {
    this.resolver = resolver;
    this.argument = argument;
  }

  /// <summary>
  /// Создаёт и возвращает экземпляр типа <typeparamref name="TEntity"/>.
  /// </summary>
  public TEntity Resolve()
  {
    // Each call forwards the same stored argument to the resolver. A name chosen earlier through
    // the fluent resolver takes no part here, because only the type and the argument are passed.
    return this.resolver.Resolve<TEntity, TArgument>(this.argument);
  }
}
