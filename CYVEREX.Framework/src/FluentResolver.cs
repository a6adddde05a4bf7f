using TalriTia.Net.Annotations;
using TalriTia.Net.Diagnostics;

using CYVEREX.Framework.DependencyInjection;
using CYVEREX.Framework.DependencyInjection.Fluent;

/// <summary>
/// Определяет класс для синтаксиса разрешения зависимостей.
/// </summary>
/// <typeparam name="TEntity">Тип, для которого выполняется разрешение.</typeparam>
internal sealed class FluentResolver<TEntity> : IFluentGenericResolver<TEntity>, IFluentResolver<TEntity>
  where TEntity : class
{
  private readonly IInstanceResolver resolver;

  /// <summary>
  /// This starts as the unnamed lookup and switches to the named lookup once a name is set. Resolve
  /// always goes through it.
  /// </summary>
  private ResolverDelegate resolve;

  private string instanceName;

  /// <summary>
  /// Инициализирует объект <see cref="FluentResolver{TEntity}"/>.
  /// </summary>
  /// <param name="resolver">Разрешитель зависимостей.</param>
  public FluentResolver([NotNullAttribute] IInstanceResolver resolver)
  {
    this.resolver = resolver;
    this.resolve = new ResolverDelegate(this.ResolveDefault);
  }

  private delegate TEntity ResolverDelegate();

  /// <summary>
  /// Имя разрешителя, который необходимо применить.
  /// </summary>
  private string InstanceName
  {
    get
    {
      return this.instanceName;
    }

    set
    {
      // The name is checked before the field and the delegate change, so a rejected name leaves
      // the previous lookup in place.
      Validate.ArgumentNotNullOrWhiteSpace(value, ResourceStrings.LoadString(-998829016));
      this.instanceName = value;
      this.resolve = new ResolverDelegate(this.ResolveNamed);
    }
  }

  /// <summary>
  /// Устанавливает имя разрешителя, который необходимо применить.
  /// </summary>
  /// <param name="name">Имя разрешителя.</param>
  IFluentResolver<TEntity> IFluentGenericResolver<TEntity>.Named(string name)
  {
    this.InstanceName = name;
    return this;
  }

  /// <summary>
  /// Создаёт и возвращает экземпляр типа <typeparamref name="TEntity"/>.
  /// </summary>
  TEntity IFluentResolver<TEntity>.Resolve()
  {
    return this.resolve();
  }

  [NotNullAttribute]
  private TEntity ResolveDefault()
  {
    return this.resolver.Resolve<TEntity>();
  }

  [NotNullAttribute]
  private TEntity ResolveNamed()
  {
    return this.resolver.Resolve<TEntity>(this.InstanceName);
  }

  /// <summary>
  /// Устанавливает аргумент, передаваемый при разрешении.
  /// </summary>
  /// <param name="argument">Аргумент для передачи.</param>
  IFluentResolver<TEntity> IFluentGenericResolver<TEntity>.With<TArgument>([NotNullAttribute] TArgument argument)
  {
    // This returns a separate resolver that passes only the argument. A name set earlier through
    // Named is not carried over.
    return new ArgumentResolver<TEntity, TArgument>(this.resolver, argument);
  }
}
