using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using TalriTia.Net.Annotations;

/// <summary>
/// Определяет контейнер регистраций разрешителей с вложенными областями.
/// </summary>
internal sealed class ResolverContainer : IDisposable
{
  /// <summary>
  /// This is null for the root. Child scopes keep it only to walk up the chain when building error
  /// messages.
  /// </summary>
  private readonly ResolverContainer parent;

  /// <summary>
  /// This is null for the root, which is also where the error-message walk stops.
  /// </summary>
  private readonly Type scopeType;

  private bool disposed;

  /// <summary>
  /// Entries are keyed by registration name, and the empty string holds the unnamed registration.
  /// </summary>
  private readonly Dictionary<string, IInstanceFactory> registrations = new Dictionary<string, IInstanceFactory>();

  private readonly Dictionary<Type, ResolverContainer> children = new Dictionary<Type, ResolverContainer>();

  /// <summary>
  /// Инициализирует корневой объект <see cref="ResolverContainer"/>.
  /// </summary>
  public ResolverContainer()
  {
  }

  private ResolverContainer([NotNullAttribute] Type scopeType, [NotNullAttribute] ResolverContainer parent)
  {
    this.parent = parent;
    this.scopeType = scopeType;
  }

  /// <summary>
  /// Регистрирует делегат без имени.
  /// </summary>
  /// <param name="factory">Делегат, создающий экземпляр.</param>
  public void Register([NotNullAttribute] Delegate factory)
  {
    this.RegisterWithCaching(factory, string.Empty, false);
  }

  /// <summary>
  /// Регистрирует делегат под указанным именем.
  /// </summary>
  /// <param name="factory">Делегат, создающий экземпляр.</param>
  /// <param name="name">Имя регистрации.</param>
  public void RegisterNamed([NotNullAttribute] Delegate factory, [NotNullAttribute] string name)
  {
    this.RegisterWithCaching(factory, name, false);
  }

  /// <summary>
  /// Регистрирует делегат под указанным именем с запоминанием экземпляра или без.
  /// </summary>
  /// <param name="factory">Делегат, создающий экземпляр.</param>
  /// <param name="name">Имя регистрации.</param>
  /// <param name="cached">Указывает, что созданный экземпляр нужно запомнить.</param>
  public void RegisterWithCaching([NotNullAttribute] Delegate factory, [NotNullAttribute] string name, bool cached)
  {
    // Only one registration per name is allowed in a scope. A second one with the same name throws
    // before anything is stored.
    if (this.registrations.ContainsKey(name))
    {
      throw new InvalidOperationException(this.CreateErrorMessage(true));
    }

    IInstanceFactory entry = cached ? new CachedEntry(factory) : new DelegateEntry(factory);
    this.registrations.Add(name, entry);
  }

  /// <summary>
  /// Регистрирует делегат с аргументом типа <typeparamref name="TArgument"/>.
  /// </summary>
  /// <param name="factory">Делегат, создающий экземпляр.</param>
  public void Register<TArgument>([NotNullAttribute] Delegate factory)
    where TArgument : class
  {
    IInstanceFactory entry = new TypedDelegateEntry<TArgument>(factory);
    // This shares the empty-name key with Register, so Dictionary.Add throws ArgumentException if
    // an unnamed registration already exists.
    this.registrations.Add(string.Empty, entry);
  }

  /// <summary>
  /// Освобождает ресурсы, используемые объектом.
  /// </summary>
  public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Возвращает все регистрации контейнера.
  /// </summary>
  [NotNullAttribute]
  public IEnumerable<IInstanceFactory> GetRegistrations()
  {
    return this.registrations.Values.AsEnumerable();
  }

  /// <summary>
  /// Возвращает вложенные области контейнера.
  /// </summary>
  [NotNullAttribute]
  public IEnumerable<ResolverContainer> GetChildren()
  {
    return this.children.Values.AsEnumerable();
  }

  /// <summary>
  /// Выполняет попытку получения регистрации с указанным именем.
  /// </summary>
  /// <param name="name">Имя регистрации.</param>
  /// <param name="factory">Найденная регистрация.</param>
  /// <param name="error">Ошибка, если регистрация не найдена.</param>
  public bool TryGetRegistration([CanBeNullAttribute] string name, [CanBeNullAttribute] out IInstanceFactory factory, [CanBeNullAttribute] out InvalidOperationException error)
  {
    // A null name is looked up as the unnamed registration.
    if (name == null)
    {
      name = string.Empty;
    }

    if (!this.registrations.ContainsKey(name))
    {
      string message;
      // Named lookups report the scope type and the name. The unnamed case builds its message from
      // the scope chain instead.
      if (!string.IsNullOrEmpty(name))
      {
        message = string.Format(CultureInfo.InvariantCulture, ResourceStrings.LoadString(-998829137), this.scopeType, name);
      }
      else
      {
        message = this.CreateErrorMessage(false);
      }

      factory = null;
      error = new InvalidOperationException(message);
      return false;
    }

    factory = this.registrations[name];
    error = null;
    return true;
  }

  /// <summary>
  /// Выполняет попытку получения вложенной области для типа <paramref name="type"/>.
  /// </summary>
  /// <param name="type">Тип вложенной области.</param>
  /// <param name="child">Найденная область.</param>
  /// <param name="error">Ошибка, если область не найдена.</param>
  public bool TryGetChild([NotNullAttribute] Type type, [CanBeNullAttribute] out ResolverContainer child, [CanBeNullAttribute] out InvalidOperationException error)
  {
    error = null;
    if (!this.children.TryGetValue(type, out child))
    {
      error = new InvalidOperationException(this.CreateErrorMessage(false, type));
      return false;
    }

    child = this.children[type];
    return true;
  }

  /// <summary>
  /// Возвращает вложенную область для типа <typeparamref name="TEntity"/>, создавая её при необходимости.
  /// </summary>
  [NotNullAttribute]
  public ResolverContainer GetChildScope<TEntity>()
  {
    var type = typeof(TEntity);
    // Child scopes are created on first request and reused afterwards, one per type.
    if (!this.children.ContainsKey(type))
    {
      var child = new ResolverContainer(type, this);
      this.children.Add(type, child);
    }

    return this.children[type];
  }

  private void Dispose(bool disposing)
  {
    if (!disposing)
    {
      return;
    }

    if (this.disposed)
    {
      return;
    }

    // The flag is set before the children are disposed, so repeated Dispose calls return early.
    // Children are disposed before the maps are cleared.
    this.disposed = true;
    foreach (var child in this.children.Values)
    {
      child.Dispose();
    }

    this.registrations.Clear();
    this.children.Clear();
  }

  [NotNullAttribute]
  private string CreateErrorMessage(bool alreadyRegistered)
  {
    return this.CreateErrorMessage(alreadyRegistered, null);
  }

  [NotNullAttribute]
  private string CreateErrorMessage(bool alreadyRegistered, [CanBeNullAttribute] Type type)
  {
    var scopeTypes = new List<Type>();
    // This walks from this scope up to the root, inserting at the front so the outermost scope
    // comes first. The root's null scope type ends the loop.
    for (var scope = this; scope != null && scope.scopeType != null; scope = scope.parent)
    {
      scopeTypes.Insert(0, scope.scopeType);
    }

    string format;
    string suffix;
    if (alreadyRegistered)
    {
      format = ResourceStrings.LoadString(-998829070);
      suffix = ResourceStrings.LoadString(-998829284);
    }
    else
    {
      format = ResourceStrings.LoadString(-998829249);
      suffix = ResourceStrings.LoadString(-998828841);
    }

    // In the root no scope types are collected, so only the requested type, which may be null,
    // fills the format.
    if (!scopeTypes.Any())
    {
      return string.Format(CultureInfo.InvariantCulture, format, type) + suffix;
    }

    if (type != null)
    {
      scopeTypes.Add(type);
    }

    // One indexed placeholder is appended for each entry after the first, numbered 1 to Count - 1,
    // so every collected type has a format argument. For scopes A and B with requested type T the
    // list is [A, B, T], and placeholders 1 and 2 are added.
    if (scopeTypes.Count > 1)
    {
      var placeholders = string.Empty;
      for (var i = 1; i < scopeTypes.Count; i++)
      {
        if (!string.IsNullOrEmpty(placeholders))
        {
          placeholders += ResourceStrings.LoadString(-998829227);
        }

        placeholders = placeholders + ResourceStrings.LoadString(-998829238) + i + ResourceStrings.LoadString(-998829245);
      }

      format = format + ResourceStrings.LoadString(-998829192) + placeholders + ResourceStrings.LoadString(-998829216);
    }

    return string.Format(CultureInfo.InvariantCulture, format, scopeTypes.Cast<object>().ToArray()) + suffix;
  }
}
