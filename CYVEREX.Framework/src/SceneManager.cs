using System;
using System.Collections.Generic;

using TalriTia.Net.Annotations;

using Microsoft.Xna.Framework;

using CYVEREX.Framework;
using CYVEREX.Framework.Collections;
using CYVEREX.Framework.Hierarchy;

/// <summary>
/// Определяет класс-менеджер сцен.
/// </summary>
internal sealed class SceneManager : IDisposable, ISceneManager
{
  /// <summary>
  /// Until Activate is called, scene changes are not tracked. Activate then picks up the scenes
  /// that were added before it.
  /// </summary>
  private bool activated;

  private readonly ObservableCollection<GameObject> scenes = new ObservableCollection<GameObject>();

  private readonly List<GameObject> updatableScenes = new List<GameObject>();

  /// <summary>
  /// инициализирует объект <see cref="SceneManager"/>.
  /// </summary>
  public SceneManager()
  {
    this.scenes.CollectionChanged += this.ScenesCollectionChanged;
  }

  /// <summary>
  /// Сцены.
  /// </summary>
  [NotNullAttribute]
  public ObservableCollection<GameObject> Scenes
  {
    get
    {
      return this.scenes;
    }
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
  /// Выполняет активацию менеджера сцен и подготовку уже добавленных сцен к обновлению.
  /// </summary>
  public void Activate()
  {
    this.activated = true;
    this.AddUpdatableScenes(this.scenes);
  }

  /// <summary>
  /// Выполняет проверку сцен на автоматическое обновление и вызов команд обновления.
  /// </summary>
  /// <param name="gameTime">Состояние игрового времени.</param>
  public void Update([NotNullAttribute] GameTime gameTime)
  {
    if (this.updatableScenes.Count > 0)
    {
      for (var i = 0; i < this.updatableScenes.Count; i++)
      {
        // Bindings of newly added scenes are saved at the start of the next frame, not when the
        // scene is added. The pending list is then emptied.
        this.updatableScenes[i].SaveCommandBindings(true);
      }

      this.updatableScenes.Clear();
    }

    // Every scene in Scenes gets the update command each frame, whether or not it passed through
    // the pending list.
    foreach (var scene in this.Scenes)
    {
      GameCommands.UpdateCommand.Execute(scene, gameTime);
    }
  }

  /// <summary>
  /// Освобождает ресурсы, используемые объектом.
  /// </summary>
  /// <param name="disposing"><see langword="true"/>, если необходимо освободить ресурсы; или <see langword="false"/>, если освобождать ресурсы не требуется.</param>
  private void Dispose(bool disposing)
  {
    if (!disposing)
    {
      return;
    }

    // This runs before the collection is disposed, so each scene's bindings are first saved with
    // false. It is skipped if the manager was never activated.
    this.RemoveUpdatableScenes(this.scenes);
    this.scenes.Dispose();
  }

  /// <summary>
  /// Выполняет добавление сцен в коллекцию <see cref="updatableScenes"/>.
  /// </summary>
  /// <param name="scenes">Его сцены.</param>
  private void AddUpdatableScenes([NotNullAttribute] IEnumerable<GameObject> scenes)
  {
    if (!this.activated)
    {
      return;
    }

    foreach (var scene in scenes)
    {
      var command = scene.GetCommandBinding<GameTime>(GameCommands.UpdateCommand);

      // The update binding is created only when the scene has none, so an existing binding is
      // kept.
      if (command == null)
      {
        scene.CreateCommandBinding<GameTime>(GameCommands.UpdateCommand);
      }

      this.updatableScenes.Add(scene);
    }
  }

  /// <summary>
  /// Выполняет отключение команд в коллекцией <see cref="updatableScenes"/>.
  /// </summary>
  /// <param name="scenes">Его сцены.</param>
  private void RemoveUpdatableScenes([NotNullAttribute] IEnumerable<GameObject> scenes)
  {
    if (!this.activated)
    {
      return;
    }

    foreach (var scene in scenes)
    {
      scene.SaveCommandBindings(false);
      // The scene is also dropped from the pending list, so a scene removed in the same frame it
      // was added is never saved with true.
      this.updatableScenes.Remove(scene);
    }
  }

  private void ScenesCollectionChanged(
    [NotNullAttribute] object sender, [NotNullAttribute] NotifyCollectionChangedEventArgs<GameObject> e)
  {
    // Actions other than Add, Remove and Replace are ignored here.
    switch (e.Action)
    {
      case NotifyCollectionChangedAction.Add:
        this.AddUpdatableScenes(e.NewItems);
        break;

      case NotifyCollectionChangedAction.Remove:
        this.RemoveUpdatableScenes(e.OldItems);
        break;

      case NotifyCollectionChangedAction.Replace:
        this.RemoveUpdatableScenes(e.OldItems);
        this.AddUpdatableScenes(e.NewItems);
        break;
    }
  }
}
