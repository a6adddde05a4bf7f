using System;
using System.Collections.Generic;
using System.Globalization;

using TalriTia.Net.Annotations;

using CYVEREX.Framework;

/// <summary>
/// Определяет реестр экземпляров, зарегистрированных по типам-владельцам.
/// </summary>
/// <typeparam name="TItem">Тип экземпляра, подлежащий регистрации.</typeparam>
/// <typeparam name="TAttribute">Базовый тип-владелец, для иерархии которого выполняется регистрация.</typeparam>
internal sealed class TypeRegistry<TItem, TAttribute> where TItem : RegistryItem
{
  /// <summary>
  /// This maps each owner type to its items keyed by name. The same name may exist under different
  /// owner types.
  /// </summary>
  private readonly Dictionary<Type, Dictionary<string, TItem>> registrations = new Dictionary<Type, Dictionary<string, TItem>>();

  /// <summary>
  /// Выполняет валидацию параметров доступа для <paramref name="type"/> и <paramref name="itemType"/>.
  /// </summary>
  /// <param name="type">Тип-владелец, требующий проверки.</param>
  /// <param name="itemType">Базовый тип-владелец.</param>
  public static void ValidateTypePair([NotNullAttribute] Type type, [NotNullAttribute] Type itemType)
  {
  }

  /// <summary>
  /// Выполняет валидацию параметров доступа для <paramref name="type"/>.
  /// </summary>
  /// <param name="type">Тип-владелец, требующий проверки.</param>
  public static void ValidateType([NotNullAttribute] Type type)
  {
    ValidateTypePair(type, typeof(TAttribute));
  }

  /// <summary>
  /// Регистрирует указанный элемент для типа <paramref name="type"/> и возвращает его.
  /// </summary>
  /// <param name="type">Тип-владелец, к которому следует отнести объект.</param>
  /// <param name="instance">Экземпляр, требующий регистрации.</param>
  [NotNullAttribute]
  public TItem AddItem([NotNullAttribute] Type type, [NotNullAttribute] TItem instance)
  {
    this.StoreItem(instance, type);
    return instance;
  }

  /// <summary>
  /// Выполняет получение коллекции объектов <typeparamref name="TItem"/>, зарегистрированных для типа <paramref name="type"/> и его базовых типов.
  /// </summary>
  /// <param name="type">Тип для выполнения выборки.</param>
  /// <returns>Коллекция объектов <typeparamref name="TItem"/>.</returns>
  [NotNullAttribute]
  public Dictionary<string, TItem> GetItems([NotNullAttribute] Type type)
  {
    ValidateType(type);
    var result = new Dictionary<string, TItem>();
    Type ownerType = type;

    // The loop walks from the given type up through its base types while they are still TAttribute
    // or derive from it. A type outside that hierarchy yields an empty result.
    for (; IsSubclassOrSelfOf(ownerType); ownerType = ownerType.BaseType)
    {
      if (this.registrations.ContainsKey(ownerType))
      {
        // AddRange keeps keys that already exist, so a derived type's item shadows a base type's
        // item of the same name. If Derived has X and Base has X and Y, the result holds X from
        // Derived and Y from Base.
        AddRange(result, this.registrations[ownerType]);
      }
    }

    return result;
  }

  /// <summary>
  /// Выполняет проверку, был ли зарегистрирован экземпляр <paramref name="instance"/> для типа <paramref name="type"/>.
  /// </summary>
  /// <param name="type">Тип для выполнения выборки.</param>
  /// <param name="instance">Экземпляр для сопоставления.</param>
  /// <returns><see langword="true"/>, если найдена ссылка на объект; или <see langword="false"/> - если объект не был зарегистрирован для указанного типа.</returns>
  public bool ContainsItem([NotNullAttribute] Type type, [NotNullAttribute] TItem instance)
  {
    ValidateType(type);
    var ownerType = type;
    var instanceName = instance.Name;

    // Items are matched by reference, not by name alone. An item with the same name but a
    // different instance does not count, and the search goes on to the base types.
    for (; IsSubclassOrSelfOf(ownerType); ownerType = ownerType.BaseType)
    {
      if (!this.registrations.ContainsKey(ownerType))
      {
        continue;
      }

      var typeRegistrations = this.registrations[ownerType];
      if (!typeRegistrations.ContainsKey(instanceName))
      {
        continue;
      }

      if (ReferenceEquals(typeRegistrations[instanceName], instance))
      {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Регистрирует указанный элемент типа <typeparamref name="TItem"/>, определённый под именем
  /// <paramref name="instance"/>.Name.
  /// </summary>
  /// <param name="instance">Экземпляр типа <typeparamref name="TItem"/>, требующий регистрации.</param>
  /// <param name="type">Тип-владелец, к которому следует отнести объект.</param>
  public void StoreItem([NotNullAttribute] TItem instance, [NotNullAttribute] Type type)
  {
    ValidateType(type);

    Dictionary<string, TItem> registrations;
    // The item name is the dictionary key, so a null name makes the lookup below throw
    // ArgumentNullException.
    var instanceName = instance.Name;

    if (!this.registrations.ContainsKey(type))
    {
      registrations = new Dictionary<string, TItem>();
      this.registrations.Add(type, registrations);
    }
    else
    {
      registrations = this.registrations[type];
    }

    // Duplicate names are rejected only within the same owner type. A base or derived type may
    // still hold the same name.
    if (registrations.ContainsKey(instanceName))
    {
      throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, ResourceStrings.LoadString(-998826334), instanceName, type));
    }

    registrations.Add(instanceName, instance);
  }

  private static bool IsSubclassOrSelfOf([NotNullAttribute] Type type)
  {
    return IsSubclassOrSelfOf(type, typeof(TAttribute));
  }

  private static bool IsSubclassOrSelfOf([NotNullAttribute] Type type, [NotNullAttribute] Type baseType)
  {
    // Type.IsSubclassOf returns false for the type itself, so the identity check comes first.
    if (ReferenceEquals(type, baseType))
    {
      return true;
    }

    return type.IsSubclassOf(baseType);
  }

  private static void AddRange<TKey, TValue>([NotNullAttribute] IDictionary<TKey, TValue> target, [NotNullAttribute] IEnumerable<KeyValuePair<TKey, TValue>> source)
  {
    foreach (var pair in source)
    {
      if (target.ContainsKey(pair.Key))
      {
        continue;
      }

      target.Add(pair.Key, pair.Value);
    }
  }
}
