/*
 * Base UI control that lays out its child controls and uses a dirty flag to decide whether update
 * routing goes on. The constructor caches a value object for each dependency property, subscribes
 * change callbacks that set InvalidateParameters, and hooks the update and render command
 * previews. Setting InvalidateParameters to true raises an event that the parent control
 * subscribes to, so a change in a child marks each ancestor dirty in turn. On each update preview
 * a control works out its own visibility, size and position; only when dirty does it push
 * visibility, layer and alignment down to each child Control. That step writes the child's
 * actualPosition and actualSize fields, which the child's own update preview then reads. Input
 * mappings go to the nearest IInputRoot in the parent chain, and to the InputManager when the
 * control is that root or there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using CYVEREX.Framework.Bindings;
using CYVEREX.Framework.Collections;
using CYVEREX.Framework.Commands;
using CYVEREX.Framework.Extensions;
using CYVEREX.Framework.Hierarchy;
using CYVEREX.Framework.Input;
using CYVEREX.Framework.Render;
using CYVEREX.Framework.Render.Sprites;
using CYVEREX.Framework.UI.Managers;

namespace CYVEREX.Framework.UI.Controls
{
  public class Control : GameObject
  {
    /// <summary>
    /// Creates a control with no dispose manager and no data context binder, as templates and
    /// derived controls do.
    /// </summary>
    public Control()
      : this(null, null)
    {
    }

    /// <summary>
    /// Resolves the dependency property values before wiring the render and update previews, whose
    /// handlers read those cached values whenever either command arrives.
    /// </summary>
    [UsedImplicitly]
    public Control([CanBeNull] IResourceDisposeManager resourceDisposeManager,
      [CanBeNull] CYVEREX.Framework.Templates.IDataContextBinder dataContextBinder)
      : base(resourceDisposeManager, dataContextBinder)
    {
      InitializeDependencyProperties();
      {
        // The render preview stops routing for hidden controls; the update preview performs
        // measurement and child layout.
        var commandBinding = CreateCommandBinding<GameTime>(RenderCommands.RenderCommand);
        commandBinding.PreviewExecuted += RenderCommandPreview;
        var updateCommandBinding = CreateCommandBinding<GameTime>(GameCommands.UpdateCommand);
        updateCommandBinding.PreviewExecuted += UpdateCommandPreview;
      }
    }

    #region Imports

    /// <summary>
    /// Used only when this control is its own input root or has no IInputRoot ancestor; when null,
    /// no configuration or listener is registered.
    /// </summary>
    [CanBeNull]
    public IInputManager InputManager { get; set; }

    /// <summary>
    /// Selects the player whose input configuration and listener this control registers and
    /// removes.
    /// </summary>
    public PlayerIndex PlayerIndex { get; set; }

    #endregion

    #region Dependency Properties

    /// <summary>
    /// Defaults to Measurement.NaNVector, the same default used for Position, Size, MinSize and
    /// MaxSize, and the update preview tests these with Measurement.IsInvalid before using them.
    /// </summary>
    public static readonly DependencyProperty<Vector2> ActualPositionProperty =
      DependencyProperty.Register<Vector2>(
        nameof(ActualPosition),
        typeof(Control),
        () => Measurement.NaNVector);

    public static readonly DependencyProperty<Vector2> ActualSizeProperty =
      DependencyProperty.Register<Vector2>(
        nameof(ActualSize),
        typeof(Control),
        () => Measurement.NaNVector);

    [UsedImplicitly]
    public static readonly DependencyProperty<bool> ActualVisibilityProperty =
      DependencyProperty.Register<bool>(
        nameof(ActualVisibility),
        typeof(Control),
        () => true);

    [UsedImplicitly]
    public static readonly DependencyProperty<bool> EnabledProperty =
      DependencyProperty.Register<bool>(
        nameof(Enabled),
        typeof(Control),
        () => true);

    /// <summary>
    /// ApplyAlignment reads the parent's value, so this property governs where this control's
    /// children are placed, not where this control itself sits.
    /// </summary>
    [UsedImplicitly]
    public static readonly DependencyProperty<Alignment> HorizontalAlignmentProperty =
      DependencyProperty.Register<Alignment>(
        nameof(HorizontalAlignment),
        typeof(Control),
        new PropertyMetadata<Alignment>(
          () => Alignment.Start,
          (e, a) => e == a));

    /// <summary>
    /// During layout, a child whose own depth is unset gets this depth plus 0.01.
    /// </summary>
    public static readonly DependencyProperty<float> LayerDepthProperty =
      DependencyProperty.Register<float>(
        nameof(LayerDepth),
        typeof(Control));

    /// <summary>
    /// Copied during layout to each child whose own layer id is unset.
    /// </summary>
    public static readonly DependencyProperty<object> LayerIdProperty =
      DependencyProperty.Register<object>(
        nameof(LayerId),
        typeof(Control));

    /// <summary>
    /// Subtracted from the parent's content box when this control is aligned as a child.
    /// </summary>
    public static readonly DependencyProperty<Thickness> MarginProperty =
      DependencyProperty.Register<Thickness>(
        nameof(Margin),
        typeof(Control),
        new PropertyMetadata<Thickness>(
          () => Thickness.Zero,
          (e, a) => e == a));

    /// <summary>
    /// Subtracted from this control's area when its children are placed.
    /// </summary>
    public static readonly DependencyProperty<Thickness> PaddingProperty =
      DependencyProperty.Register<Thickness>(
        nameof(Padding),
        typeof(Control),
        new PropertyMetadata<Thickness>(
          () => Thickness.Zero,
          (e, a) => e == a));

    /// <summary>
    /// When valid, an explicit Position overrides the position computed by the parent's layout.
    /// </summary>
    public static readonly DependencyProperty<Vector2> PositionProperty =
      DependencyProperty.Register<Vector2>(
        nameof(Position),
        typeof(Control),
        () => Measurement.NaNVector);

    public static readonly DependencyProperty<float> RotationProperty =
      DependencyProperty.Register<float>(
        nameof(Rotation),
        typeof(Control));

    /// <summary>
    /// Multiplies Size before alignment, and the aligned size is divided by it again; a zero
    /// component makes that division infinite or NaN.
    /// </summary>
    public static readonly DependencyProperty<Vector2> ScaleProperty =
      DependencyProperty.Register<Vector2>(
        nameof(Scale),
        typeof(Control),
        () => Vector2.One);

    public static readonly DependencyProperty<Vector2> SizeProperty =
      DependencyProperty.Register<Vector2>(
        nameof(Size),
        typeof(Control),
        () => Measurement.NaNVector);

    /// <summary>
    /// Passed with the chosen size to Measurement.Normalize to produce ActualSize.
    /// </summary>
    public static readonly DependencyProperty<Vector2> MinSizeProperty =
      DependencyProperty.Register<Vector2>(
        nameof(MinSize),
        typeof(Control),
        () => Measurement.NaNVector);

    public static readonly DependencyProperty<Vector2> MaxSizeProperty =
      DependencyProperty.Register<Vector2>(
        nameof(MaxSize),
        typeof(Control),
        () => Measurement.NaNVector);

    /// <summary>
    /// Changes run the virtual OnStateChanged, which derived controls can override.
    /// </summary>
    public static readonly DependencyProperty<CommonVisualState> StateProperty =
      DependencyProperty.Register<CommonVisualState>(
        nameof(State),
        typeof(Control),
        new PropertyMetadata<CommonVisualState>(
          () => CommonVisualState.Normal,
          (e, a) => e == a));

    public static readonly DependencyProperty<object> TagProperty =
      DependencyProperty.Register<object>(
        nameof(Tag),
        typeof(Control));

    /// <summary>
    /// Like HorizontalAlignment, this is read from the parent when its children are placed.
    /// </summary>
    [UsedImplicitly]
    public static readonly DependencyProperty<Alignment> VerticalAlignmentProperty =
      DependencyProperty.Register<Alignment>(
        nameof(VerticalAlignment),
        typeof(Control),
        new PropertyMetadata<Alignment>(
          () => Alignment.Start,
          (e, a) => e == a));

    [UsedImplicitly]
    public static readonly DependencyProperty<bool> VisibilityProperty =
      DependencyProperty.Register<bool>(
        nameof(Visibility),
        typeof(Control),
        () => true);

    #endregion

    #region Parameters

    /// <summary>
    /// Setting it assigns the dependency value and runs its change callback; layout instead writes
    /// the private actualPosition field, which the update preview later copies here.
    /// </summary>
    public Vector2 ActualPosition
    {
      get { return actualPositionValue.Value; }
      set { actualPositionValue.Value = value; }
    }

    public Vector2 ActualSize
    {
      get { return actualSizeValue.Value; }
      set { actualSizeValue.Value = value; }
    }

    public bool ActualVisibility
    {
      get { return actualVisibilityValue.Value; }
      set { actualVisibilityValue.Value = value; }
    }

    /// <summary>
    /// When true and the control is visible, each update preview re-runs layout even if nothing
    /// marked the control dirty.
    /// </summary>
    public bool AlwaysUpdate
    {
      get { return alwaysUpdate; }
      set { alwaysUpdate = value; }
    }

    public bool Enabled
    {
      get { return EnabledValue.Value; }
      set { EnabledValue.Value = value; }
    }

    public Alignment HorizontalAlignment
    {
      get { return horizontalAlignmentValue.Value; }
      set { horizontalAlignmentValue.Value = value; }
    }

    /// <summary>
    /// Layout dirty flag, true at start so the first update lays out the children. Setting true
    /// raises the handler list every time, even when already true; the parent's
    /// OnInvalidateParameters is subscribed to it, so the parent is marked too. Setting false
    /// raises nothing.
    /// </summary>
    public bool InvalidateParameters
    {
      get { return invalidateParameters; }
      set
      {
        invalidateParameters = value;
        if (!invalidateParameters) return;
        if (invalidateParametersEventHandler != null)
          invalidateParametersEventHandler(this, EventArgs.Empty);
      }
    }

    public float LayerDepth
    {
      get { return layerDepthValue.Value; }
      set { layerDepthValue.Value = value; }
    }

    [CanBeNull]
    public object LayerId
    {
      get { return layerIdValue.Value; }
      set { layerIdValue.Value = value; }
    }

    public Thickness Margin
    {
      get { return marginValue.Value; }
      set { marginValue.Value = value; }
    }

    public Thickness Padding
    {
      get { return paddingValue.Value; }
      set { paddingValue.Value = value; }
    }

    public Vector2 Position
    {
      get { return positionValue.Value; }
      set { positionValue.Value = value; }
    }

    public float Rotation
    {
      get { return rotationValue.Value; }
      set { rotationValue.Value = value; }
    }

    public Vector2 Scale
    {
      get { return scaleValue.Value; }
      set { scaleValue.Value = value; }
    }

    public Vector2 Size
    {
      get { return sizeValue.Value; }
      set { sizeValue.Value = value; }
    }

    public Vector2 MinSize
    {
      get { return minSizeValue.Value; }
      set { minSizeValue.Value = value; }
    }

    public Vector2 MaxSize
    {
      get { return maxSizeValue.Value; }
      set { maxSizeValue.Value = value; }
    }

    public SpriteRenderer SkinSprite
    {
      get { return skinSprite; }
      set { skinSprite = value; }
    }

    public CommonVisualState State
    {
      get { return stateValue.Value; }
      set { stateValue.Value = value; }
    }

    [CanBeNull]
    public object Tag
    {
      get { return tagValue.Value; }
      set { tagValue.Value = value; }
    }

    public Alignment VerticalAlignment
    {
      get { return verticalAlignmentValue.Value; }
      set { verticalAlignmentValue.Value = value; }
    }

    public bool Visibility
    {
      get { return visibilityValue.Value; }
      set { visibilityValue.Value = value; }
    }

    /// <summary>
    /// Set and cleared by the parent's AddChildrenEvent and RemoveChildrenEvent; the Find helpers
    /// walk this chain upward.
    /// </summary>
    protected internal Control ControlParent
    {
      get { return controlParent; }
      set { controlParent = value; }
    }

    protected DependencyPropertyValue<bool> EnabledValue { get { return enabledValue; } }

    protected InputCommandMappingCollection InputCommandMappingCollection { get { return inputCommandMappingCollection; } }

    #endregion

    #region Fields

    /// <summary>
    /// Mappings this control owns; handed to the input root or the InputManager on being added to
    /// the game and withdrawn on removal.
    /// </summary>
    private readonly InputCommandMappingCollection inputCommandMappingCollection =
      new InputCommandMappingCollection();

    /// <summary>
    /// Layout results written by the parent's ApplyAlignment; they stay NaN when no parent has laid
    /// the control out, and the update preview then falls back to Size and Position.
    /// </summary>
    private Vector2 actualPosition = Measurement.NaNVector;
    private Vector2 actualSize = Measurement.NaNVector;
    /// <summary>
    /// Visibility pushed down by the parent; combined with the Visibility property to give
    /// ActualVisibility.
    /// </summary>
    private bool visibility = true;
    private DependencyPropertyValue<Vector2> actualPositionValue;
    private DependencyPropertyValue<Vector2> actualSizeValue;
    private DependencyPropertyValue<bool> actualVisibilityValue;
    private bool alwaysUpdate;
    private DependencyPropertyValue<bool> enabledValue;
    private DependencyPropertyValue<Alignment> horizontalAlignmentValue;
    private bool invalidateParameters = true;
    private EventHandler invalidateParametersEventHandler;
    private DependencyPropertyValue<float> layerDepthValue;
    private DependencyPropertyValue<object> layerIdValue;
    private DependencyPropertyValue<Thickness> marginValue;
    private DependencyPropertyValue<Thickness> paddingValue;
    private DependencyPropertyValue<Vector2> positionValue;
    private DependencyPropertyValue<float> rotationValue;
    private DependencyPropertyValue<Vector2> scaleValue;
    private DependencyPropertyValue<Vector2> sizeValue;
    private DependencyPropertyValue<Vector2> minSizeValue;
    private DependencyPropertyValue<Vector2> maxSizeValue;
    private SpriteRenderer skinSprite;
    private DependencyPropertyValue<CommonVisualState> stateValue;
    private DependencyPropertyValue<object> tagValue;
    private DependencyPropertyValue<Alignment> verticalAlignmentValue;
    private DependencyPropertyValue<bool> visibilityValue;
    /// <summary>
    /// Cached in OnAddedToGame so that OnRemovedFromGame undoes the registration against the same
    /// root, even if the parent chain changes in between.
    /// </summary>
    private IInputRoot inputRoot;
    private Control controlParent;

    #endregion

    /// <summary>
    /// Adds a handler without a lock: it combines against a snapshot and retries whenever
    /// CompareExchange finds that another thread changed the field in between, so concurrent adds
    /// and removes are not lost.
    /// </summary>
    private void AddInvalidateParametersEvent(EventHandler e)
    {
      EventHandler eventHandler = invalidateParametersEventHandler;
      EventHandler handler;
      do
      {
        handler = eventHandler;
        EventHandler newHandler = (EventHandler)Delegate.Combine(handler, e);
        eventHandler = Interlocked.CompareExchange(ref invalidateParametersEventHandler, newHandler, handler);
      } while (eventHandler != handler);
    }

    /// <summary>
    /// Same retry loop as AddInvalidateParametersEvent but removes the handler; removing a handler
    /// that is not in the list leaves the list unchanged.
    /// </summary>
    private void RemoveInvalidateParametersEvent(EventHandler e)
    {
      EventHandler eventHandler = invalidateParametersEventHandler;
      EventHandler handler;
      do
      {
        handler = eventHandler;
        EventHandler newHandler = (EventHandler)Delegate.Remove(handler, e);
        eventHandler = Interlocked.CompareExchange(ref invalidateParametersEventHandler, newHandler, handler);
      } while (eventHandler != handler);
    }

    /// <summary>
    /// Adding to Children raises CollectionChanged, and OnChildrenChanged then sets each new
    /// control's parent link and invalidation subscription; a null array throws on Length.
    /// </summary>
    public virtual void AddChildren(params Control[] controls)
    {
      int count = controls.Length;
      for (int i = 0; i < count; i++)
      {
        Children.Add(controls[i]);
      }
    }

    /// <summary>
    /// Follows ControlParent links to the topmost control and returns it, or the argument itself
    /// when it has no parent; the argument must not be null.
    /// </summary>
    protected static Control FindControlParent(Control currentControl)
    {
      while (true)
      {
        if (currentControl.ControlParent == null)
          return currentControl;
        currentControl = currentControl.ControlParent;
      }
    }

    /// <summary>
    /// Returns the nearest control implementing IInputRoot, checking the argument itself first, or
    /// null when the chain ends without one.
    /// </summary>
    protected static IInputRoot FindInputRoot(Control currentControl)
    {
      if (currentControl == null)
        return null;
      IInputRoot root = currentControl as IInputRoot;
      if (root == null)
        return FindInputRoot(currentControl.ControlParent);
      return root;
    }

    /// <summary>
    /// Returns the nearest Form, checking the argument itself first, so it is not necessarily the
    /// topmost one; null when there is none.
    /// </summary>
    protected static Form FindRootForm(Control currentControl)
    {
      if (currentControl == null)
        return null;
      Form form = currentControl as Form;
      if (form == null)
        return FindRootForm(currentControl.ControlParent);
      return form;
    }

    /// <summary>
    /// Registers input before base.OnAddedToGame runs. The root is found through the ControlParent
    /// links as they stand at this moment, and it is kept for removal. Only a control that is
    /// itself the root, or has none, also registers its configuration and listener with the
    /// InputManager under PlayerIndex.
    /// </summary>
    protected override void OnAddedToGame()
    {
      inputRoot = FindInputRoot(this);
      inputRoot.IfNotNull(AddInputRoot);
      if (inputRoot == null || inputRoot == this)
      {
        if (InputManager != null)
        {
          InputManager.AddInputConfiguration(PlayerIndex, this, inputCommandMappingCollection);
          InputManager.AddInputListener(PlayerIndex, this, this);
        }
      }

      base.OnAddedToGame();
    }

    /// <summary>
    /// Base disposal runs first; on a disposing call the handler list is dropped, so the parent no
    /// longer receives invalidations from this control.
    /// </summary>
    protected override void OnDisposed(bool disposing)
    {
      base.OnDisposed(disposing);
      if (!disposing)
        return;

      invalidateParametersEventHandler = null;
    }

    /// <summary>
    /// Mirrors OnAddedToGame using the cached inputRoot: if another control is the root, the
    /// mappings are removed from it; otherwise the listener and configuration are removed from the
    /// InputManager, if one is set.
    /// </summary>
    protected override void OnRemovedFromGame()
    {
      if (inputRoot != null && inputRoot != this)
      {
        inputRoot.RemoveMappings(inputCommandMappingCollection);
      }
      else
      {
        if (InputManager != null)
        {
          InputManager.RemoveInputListener(PlayerIndex, this, this);
          InputManager.RemoveInputConfiguration(PlayerIndex, this);
        }
      }

      base.OnRemovedFromGame();
    }

    /// <summary>
    /// An override that skips this base call leaves a state change without a layout pass, unless
    /// something else marks the control dirty.
    /// </summary>
    protected virtual void OnStateChanged(CommonVisualState oldValue, CommonVisualState newValue)
    {
      InvalidateParameters = true;
    }

    /// <summary>
    /// Runs within the update preview only when the control is dirty, after the flag is cleared and
    /// before the children are aligned; the default does nothing.
    /// </summary>
    protected virtual void UpdateCommandPreviewCore([NotNull] object sender, [NotNull] PreviewExecutedEventArgs<GameTime> e) { }

    /// <summary>
    /// Places the child inside the parent's padded box less the child's margin, using the parent's
    /// alignments and scaled sizes. Example: parent at (10,20), ActualSize (200,100), scale 1,
    /// padding 5, child margin 0 give left 15, top 25, width 190, height 90; a child Size of
    /// (50,NaN) becomes (50,90), and a horizontal factor of 0.5 gives X = 15+(190-50)*0.5 = 85.
    /// </summary>
    private static void ApplyAlignment([NotNull] Control parent, [NotNull] Control child)
    {
      Vector2 position = child.Position;
      Vector2 scale = child.Scale;
      Vector2 size = child.Size * scale;
      Thickness childMargin = child.Margin.Fix();
      Thickness parentPadding = parent.Padding.Fix();
      Vector2 parentScale = parent.Scale;
      Vector2 parentPosition = parent.ActualPosition;
      Vector2 parentSize = parent.ActualSize * parentScale;
      float left = parentPosition.X + parentPadding.Left + childMargin.Left;
      float top = parentPosition.Y + parentPadding.Top + childMargin.Top;
      float width = parentSize.X - parentPadding.Left - parentPadding.Right - childMargin.Left - childMargin.Right;
      float height = parentSize.Y - parentPadding.Top - parentPadding.Bottom - childMargin.Top - childMargin.Bottom;

      Alignment horizontalAlignment = parent.HorizontalAlignment;
      float horizontalAlign = horizontalAlignment.CalculateAlign();
      // A NaN child width, or Stretch, fills the whole available width; the height below follows
      // the same rule.
      if (float.IsNaN(size.X) || horizontalAlignment == Alignment.Stretch)
        size.X = width;

      Alignment verticalAlignment = parent.VerticalAlignment;
      float verticalAlign = verticalAlignment.CalculateAlign();
      if (float.IsNaN(size.Y) || verticalAlignment == Alignment.Stretch)
        size.Y = height;

      // The factor returned by CalculateAlign decides how much of the leftover space comes before
      // the child.
      position.X = left + (width - size.X) * horizontalAlign;
      position.Y = top + (height - size.Y) * verticalAlign;

      // Writes the child's fields, not its dependency values, so no change callback runs here; the
      // child's update preview copies them into ActualPosition and ActualSize. Size is divided by
      // the child's scale so it is stored unscaled; position is stored as computed.
      child.actualPosition = position;
      child.actualSize = size / scale;
    }

    /// <summary>
    /// Links each Control in the list to this parent and subscribes OnInvalidateParameters to its
    /// dirty event; other GameObject types are skipped.
    /// </summary>
    private void AddChildrenEvent([NotNull] IList<GameObject> list)
    {
      int count = list.Count();
      for (int i = 0; i < count; i++)
      {
        Control control = list[i] as Control;
        if (control == null)
          continue;
        control.AddInvalidateParametersEvent(OnInvalidateParameters);
        control.ControlParent = this;
      }
    }

    /// <summary>
    /// Undoes AddChildrenEvent for each Control in the list, clearing its parent link and
    /// unsubscribing.
    /// </summary>
    private void RemoveChildrenEvent([NotNull] IList<GameObject> list)
    {
      int count = list.Count();
      for (int i = 0; i < count; i++)
      {
        Control control = list[i] as Control;
        if (control == null)
          continue;
        control.RemoveInvalidateParametersEvent(OnInvalidateParameters);
        control.ControlParent = null;
      }
    }

    /// <summary>
    /// Rotation, Scale, Enabled and Tag get no change callback here, so changing only those does
    /// not mark the control dirty.
    /// </summary>
    private void InitializeDependencyProperties()
    {
      layerDepthValue = GetDependencyPropertyValue(LayerDepthProperty);
      layerIdValue = GetDependencyPropertyValue(LayerIdProperty);
      positionValue = GetDependencyPropertyValue(PositionProperty);
      actualPositionValue = GetDependencyPropertyValue(ActualPositionProperty);
      sizeValue = GetDependencyPropertyValue(SizeProperty);
      minSizeValue = GetDependencyPropertyValue(MinSizeProperty);
      maxSizeValue = GetDependencyPropertyValue(MaxSizeProperty);
      actualSizeValue = GetDependencyPropertyValue(ActualSizeProperty);
      paddingValue = GetDependencyPropertyValue(PaddingProperty);
      rotationValue = GetDependencyPropertyValue(RotationProperty);
      scaleValue = GetDependencyPropertyValue(ScaleProperty);
      stateValue = GetDependencyPropertyValue(StateProperty);
      marginValue = GetDependencyPropertyValue(MarginProperty);
      visibilityValue = GetDependencyPropertyValue(VisibilityProperty);
      enabledValue = GetDependencyPropertyValue(EnabledProperty);
      horizontalAlignmentValue = GetDependencyPropertyValue(HorizontalAlignmentProperty);
      verticalAlignmentValue = GetDependencyPropertyValue(VerticalAlignmentProperty);
      tagValue = GetDependencyPropertyValue(TagProperty);
      actualVisibilityValue = GetDependencyPropertyValue(ActualVisibilityProperty);

      stateValue.AddValueChangedCallback(OnStateChanged);
      visibilityValue.AddValueChangedCallback(OnVisibilityChanged);
      positionValue.AddValueChangedCallback(OnPositionChanged);
      sizeValue.AddValueChangedCallback(OnSizeChanged);
      maxSizeValue.AddValueChangedCallback(OnMaxSizeChanged);
      minSizeValue.AddValueChangedCallback(OnMinSizeChanged);
      actualVisibilityValue.AddValueChangedCallback(OnActualVisibilityChanged);
      actualPositionValue.AddValueChangedCallback(OnActualPositionChanged);
      actualSizeValue.AddValueChangedCallback(OnActualSizeChanged);
      layerDepthValue.AddValueChangedCallback(OnLayerDepthChanged);
      layerIdValue.AddValueChangedCallback(OnLayerIdChanged);
      paddingValue.AddValueChangedCallback(OnPaddingChanged);
      marginValue.AddValueChangedCallback(OnMarginChanged);
      horizontalAlignmentValue.AddValueChangedCallback(OnHorizontalAlignmentChanged);
      verticalAlignmentValue.AddValueChangedCallback(OnVerticalAlignmentChanged);

      Functionalities.CollectionChanged += OnFunctionalitiesChanged;
      // Children already present are linked before the CollectionChanged subscription, which then
      // covers later additions.
      AddChildrenEvent(Children);
      Children.CollectionChanged += OnChildrenChanged;
    }

    /// <summary>
    /// Any change marks this control dirty; Add, Remove and Replace also link or unlink the
    /// affected children, while other actions only invalidate.
    /// </summary>
    private void OnChildrenChanged(object o, NotifyCollectionChangedEventArgs<GameObject> eventArgs)
    {
      InvalidateParameters = true;
      switch (eventArgs.Action)
      {
        case NotifyCollectionChangedAction.Add:
          AddChildrenEvent(eventArgs.NewItems);
          break;
        case NotifyCollectionChangedAction.Remove:
          RemoveChildrenEvent(eventArgs.OldItems);
          break;

        case NotifyCollectionChangedAction.Replace:
          RemoveChildrenEvent(eventArgs.OldItems);
          AddChildrenEvent(eventArgs.NewItems);
          break;
      }
    }

    /// <summary>
    /// Receives a child's invalidation and passes it upward by marking this control dirty, which
    /// raises this control's own handlers.
    /// </summary>
    private void OnInvalidateParameters(object sender, EventArgs e)
    {
      InvalidateParameters = true;
    }

    /// <summary>
    /// A hidden control sets ContinueRouting to false, halting the render command here.
    /// </summary>
    private void RenderCommandPreview(object sender, PreviewExecutedEventArgs<GameTime> eventArgs)
    {
      if (!ActualVisibility)
        eventArgs.ContinueRouting = false;
    }

    /// <summary>
    /// Resolves this control's own visibility, size and position every time it is reached, then
    /// lays out the children only when dirty; when clean it sets ContinueRouting to false and stops
    /// there.
    /// </summary>
    private void UpdateCommandPreview([NotNull] object sender, [NotNull] PreviewExecutedEventArgs<GameTime> eventArgs)
    {
      // The parent's pushed flag and this control's own Visibility must both be true.
      ActualVisibility = visibility && Visibility;

      // A size already laid out by the parent wins over Size; either is then clamped by
      // Measurement.Normalize against MinSize and MaxSize.
      ActualSize = Measurement.Normalize(
        Measurement.IsInvalid(actualSize)
          ? Size.Fix()
          : actualSize,
        MinSize,
        MaxSize);

      // A valid explicit Position wins; otherwise the parent's laid-out position is used, and when
      // both are invalid, Position.Fix().
      ActualPosition = Measurement.IsInvalid(Position)
        ? Measurement.IsInvalid(actualPosition)
          ? Position.Fix()
          : actualPosition
        : Position;

      // Assigning the actual values above runs their change callbacks, which can already have
      // marked the control dirty before this check.
      if (AlwaysUpdate && ActualVisibility)
        InvalidateParameters = true;
      if (!InvalidateParameters)
      {
        eventArgs.ContinueRouting = false;
        return;
      }
      // Cleared before the core hook and child layout, so anything that invalidates during this
      // pass, such as a child's layer assignment bubbling back up, leaves the flag set for the
      // next update.
      InvalidateParameters = false;
      UpdateCommandPreviewCore(sender, eventArgs);
      foreach (GameObject gameEntity in Children)
      {
        var child = gameEntity as Control;
        if (child == null)
          continue;
        // When this control is hidden, each child is hidden too and its layout is skipped, so its
        // laid-out fields keep their last values.
        child.visibility = ActualVisibility;
        if (!ActualVisibility)
          continue;
        // Unset layers are inherited, with depth raised by 0.01 per level: a parent at depth 0
        // gives its child 0.01, and that child gives its own children 0.02.
        if (child.layerIdValue.IsUnset)
          child.LayerId = LayerId;
        if (child.layerDepthValue.IsUnset)
          child.LayerDepth = LayerDepth + 0.01f;
        ApplyAlignment(this, child);
      }
    }

    /// <summary>
    /// Hands this control's mappings to the input root found in OnAddedToGame.
    /// </summary>
    private void AddInputRoot(IInputRoot root)
    {
      root.AddMappings(inputCommandMappingCollection);
    }

    /// <summary>
    /// This and the change callbacks that follow only mark the control dirty, so the next update
    /// preview re-runs layout and the parent is notified.
    /// </summary>
    private void OnVisibilityChanged(bool oldValue, bool newValue)
    {
      InvalidateParameters = true;
    }

    private void OnSizeChanged(Vector2 oldValue, Vector2 newValue)
    {
      InvalidateParameters = true;
    }

    private void OnPositionChanged(Vector2 oldValue, Vector2 newValue)
    {
      InvalidateParameters = true;
    }

    private void OnMaxSizeChanged(Vector2 oldValue, Vector2 newValue)
    {
      InvalidateParameters = true;
    }

    private void OnMinSizeChanged(Vector2 oldValue, Vector2 newValue)
    {
      InvalidateParameters = true;
    }

    private void OnActualVisibilityChanged(bool oldValue, bool newValue)
    {
      InvalidateParameters = true;
    }

    private void OnActualPositionChanged(Vector2 oldValue, Vector2 newValue)
    {
      InvalidateParameters = true;
    }

    private void OnActualSizeChanged(Vector2 oldValue, Vector2 newValue)
    {
      InvalidateParameters = true;
    }

    private void OnLayerDepthChanged(float oldValue, float newValue)
    {
      InvalidateParameters = true;
    }

    private void OnLayerIdChanged(object oldValue, object newValue)
    {
      InvalidateParameters = true;
    }

    private void OnPaddingChanged(Thickness oldValue, Thickness newValue)
    {
      InvalidateParameters = true;
    }

    private void OnMarginChanged(Thickness oldValue, Thickness newValue)
    {
      InvalidateParameters = true;
    }

    private void OnHorizontalAlignmentChanged(Alignment oldValue, Alignment newValue)
    {
      InvalidateParameters = true;
    }

    private void OnVerticalAlignmentChanged(Alignment oldValue, Alignment newValue)
    {
      InvalidateParameters = true;
    }

    /// <summary>
    /// Adding or removing a functionality also marks the control dirty.
    /// </summary>
    private void OnFunctionalitiesChanged(object o, NotifyCollectionChangedEventArgs<Functionality> e)
    {
      InvalidateParameters = true;
    }
  }
}
