using TalriTia.Net.Annotations;

using CYVEREX.Framework;
using CYVEREX.Framework.Events;
using CYVEREX.Framework.Hierarchy;

/// <summary>
/// Определяет вспомогательный класс для работы с событиями.
/// </summary>
internal static class EventRouter
{
  /// <summary>
  /// Вызывает событие <paramref name="eventArgs"/> у указанного объекта.
  /// </summary>
  /// <param name="target">Получатель события.</param>
  /// <param name="eventArgs">Информация о событии.</param>
  internal static void RaiseEvent([NotNullAttribute] GameEntity target, [NotNullAttribute] RoutedEventArgs eventArgs)
  {
    // The sender is set once to the original target. CallEventHandlers updates only the current
    // target as the event moves.
    eventArgs.SetSender(target);

    switch (eventArgs.RoutedEvent.RoutingStrategy)
    {
      case EventRoutingStrategy.Direct:
        CallEventHandlers(target, eventArgs);
        break;

      case EventRoutingStrategy.Bubble:
        BubbleEvent(target, eventArgs);
        break;

      case EventRoutingStrategy.Tunnel:
        TunnelEvent(target, eventArgs, true);
        break;

      default:
        // Unknown routing strategies raise nothing.
        return;
    }
  }

  /// <summary>
  /// Вызывает событие <paramref name="eventArgs"/> у указанного объекта, а после
  /// продвигается вверх-по-иерархии-вызова.
  /// </summary>
  /// <param name="target">Получатель события.</param>
  /// <param name="eventArgs">Информация о событии.</param>
  private static void BubbleEvent([CanBeNullAttribute] GameEntity target, [NotNullAttribute] RoutedEventArgs eventArgs)
  {
    // This is set after passing a GameObject whose range is SelfAndChildren. That object's parent
    // still receives the event, and then routing stops. For an entity C under GameObject G under
    // S, range Self calls C and G, while SelfAndChildren calls C, G and S.
    var allSelfAndChildren = false;
    while (target != null)
    {
      CallEventHandlers(target, eventArgs);
      if (eventArgs.Handled)
      {
        break;
      }

      if (allSelfAndChildren)
      {
        return;
      }

      // The range is checked only at GameObject entities. Other entities hand the event on to
      // their parent unchecked.
      if (target is GameObject)
      {
        if (eventArgs.RoutedEvent.Range == HierarchyRange.Self)
        {
          return;
        }

        if (eventArgs.RoutedEvent.Range == HierarchyRange.SelfAndChildren)
        {
          allSelfAndChildren = true;
        }
      }

      target = target.Parent;
    }
  }

  /// <summary>
  /// Вызывает событие <paramref name="eventArgs"/> у указанного объекта.
  /// </summary>
  /// <param name="target">Получатель события.</param>
  /// <param name="eventArgs">Информация о событии.</param>
  private static void CallEventHandlers([NotNullAttribute] GameEntity target, [NotNullAttribute] RoutedEventArgs eventArgs)
  {
    eventArgs.SetCurrentTarget(target);

    var handler = target.GetEventHandler(eventArgs.RoutedEvent);
    if (handler != null)
    {
      handler(target, eventArgs);
    }
  }

  /// <summary>
  /// Вызывает событие <paramref name="eventArgs"/> у указанного объекта, а после
  /// продвигается вниз-по-иерархии-вызова.
  /// </summary>
  /// <param name="target">Получатель события.</param>
  /// <param name="eventArgs">Информация о событии.</param>
  /// <param name="goDown">Указывает, что необходимо продолжать прохождение по иерархии.</param>
  private static void TunnelEvent([NotNullAttribute] GameEntity target, [NotNullAttribute] RoutedEventArgs eventArgs, bool goDown)
  {
    // Recursion climbs to the topmost entity first, and handlers run on the way back down. The
    // highest entity is therefore called first and the target last.
    var targetIsGameObject = target is GameObject;
    // A GameObject with range Self stops the climb at itself. With SelfAndChildren, its parent is
    // the last level added.
    if (eventArgs.RoutedEvent.Range == HierarchyRange.Self && targetIsGameObject)
    {
      goDown = false;
    }

    if (goDown && target.Parent != null)
    {
      if (targetIsGameObject && eventArgs.RoutedEvent.Range == HierarchyRange.SelfAndChildren)
      {
        TunnelEvent(target.Parent, eventArgs, false);
      }
      else
      {
        TunnelEvent(target.Parent, eventArgs, true);
      }
    }

    // Once the event is handled, the remaining lower levels, including the target, are skipped.
    if (!eventArgs.Handled)
    {
      CallEventHandlers(target, eventArgs);
    }
  }
}
