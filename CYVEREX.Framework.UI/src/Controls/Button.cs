/*
 * A clickable control that turns input-command gestures (touch, mouse keys, the mouse cursor and
 * user-supplied gestures) into Down/Normal visual-state changes and raises Click on a completed
 * press. When the control is added to the game, the left-press, left-release and cursor gestures
 * and each custom gesture are mapped to the shared input command. The command binding made in the
 * constructor routes those gestures to the executed handler, which decides on state and click by
 * hit-testing against the position, size, HitBorder and Scale. While Down, some gestures are
 * subscribed to so that their later state changes can cancel the press. Those subscriptions are
 * kept in a list that is emptied whenever the state returns to Normal.
 */
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using CYVEREX.Framework.Bindings;
using CYVEREX.Framework.Commands;
using CYVEREX.Framework.Input;
using CYVEREX.Framework.Input.Gestures;
using CYVEREX.Framework.Input.States;
using CYVEREX.Framework.Render;
using CYVEREX.Framework.UI.Managers;
using CYVEREX.Framework.UI.Templates;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;
using TouchLocationState = Microsoft.Xna.Framework.Input.Touch.TouchLocationState;

namespace CYVEREX.Framework.UI.Controls
{
    /// <summary>
    /// Button element.
    /// </summary>
    public class Button : Control
    {
        #region Fields (6)

        /// <summary>
        /// Bound object for <see cref="Button.HitBorder" /> property.
        /// </summary>
        public static readonly DependencyProperty<Thickness> HitBorderProperty;
        /// <summary>
        /// Handle to this instance's HitBorder value, fetched once in the constructor and read on
        /// every hit test.
        /// </summary>
        private readonly DependencyPropertyValue<Thickness> hitBorder;

        /// <summary>
        /// Extra gestures supplied by the user. Only those present when the control is added to the
        /// game are mapped. An incoming gesture equal to any of them clicks the button wherever the
        /// cursor is.
        /// </summary>
        private readonly Collection<InputGesture> inputGestures =
            new Collection<InputGesture>();

        /// <summary>
        /// Event handler for all "Click" events.
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// Gestures whose StateChanged event currently calls OnInputGestureStateChanged. Entries
        /// are kept unique and are unsubscribed before the list is cleared.
        /// </summary>
        private readonly List<InputGesture> mappings =
            new List<InputGesture>();

        /// <summary>
        /// When true, a press on a button that is already Down enters Down again and calls
        /// InternalActionOnDown once more.
        /// </summary>
        private bool allowDownIfDown;
        /// <summary>
        /// When true, a touch sliding onto the button presses it and moving within the hit area
        /// keeps the press alive. When false, movement cancels a press.
        /// </summary>
        private bool allowDragClick;

        #endregion Fields

        #region Constructors (2)

        /// <summary>
        /// Initialzes the static members of the <see cref="Button" /> class.
        /// </summary>
        static Button()
        {
            // The default is Thickness.Zero, and old and new values are compared with the
            // Thickness equality operator.
            HitBorderProperty = DependencyProperty.Register<Thickness>(
                name: "HitBorder",
                ownerType: typeof(Button),
                metadata: new PropertyMetadata<Thickness>(defaultValue: () => Thickness.Zero,
                                                          equalityComparer: (oldValue, value) => oldValue == value));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Button" /> class.
        /// </summary>
        public Button()
        {
            // Must run before HitBorder is read, because both the property and every hit test go
            // through this handle.
            hitBorder = GetDependencyPropertyValue(HitBorderProperty);

            // Every mapped gesture is delivered through this command. Preview can stop routing for
            // an invisible button, and Executed does the press and click logic.
            var inputCmdBinding = CreateCommandBinding<InputGesture>(UICommands.InputCommand);
            inputCmdBinding.PreviewExecuted += OnPreviewExecuted;
            inputCmdBinding.Executed += OnInputCommandExecutedEventHandler;

            // Enabling sets Normal and disabling sets Disabled. Entering Normal also drops any
            // tracked gesture subscriptions through OnStateChanged.
            EnabledValue.AddValueChangedCallback(OnEnabledChanged);

            AllowDragClick = true;
            AllowDownIfDown = false;
        }

        #endregion Constructors

        #region Properties (4)

        /// <summary>
        /// Gets or sets if control is allowed to re-set to <see cref="CYVEREX.Framework.UI.Managers.CommonVisualState.Down" />
        /// if it is already in <see cref="CYVEREX.Framework.UI.Managers.CommonVisualState.Down" /> state.
        /// </summary>
        public bool AllowDownIfDown
        {
            get { return allowDownIfDown; }
            set { allowDownIfDown = value; }
        }

        /// <summary>
        /// Gets or sets if button click should be allowed if cursor leaves button area
        /// or not.
        /// </summary>
        public bool AllowDragClick
        {
            get { return allowDragClick; }
            set { allowDragClick = value; }
        }

        /// <summary>
        /// Gets or sets a border around the control where input actions are handled.
        /// </summary>
        [UsedImplicitly]
        public Thickness HitBorder
        {
            get { return hitBorder.Value; }
            set { hitBorder.Value = value; }
        }

        /// <summary>
        /// Gets the assigned input gestures.
        /// </summary>
        [UsedImplicitly]
        [NotNull]
        public Collection<InputGesture> InputGestures
        {
            get { return inputGestures; }
        }

        #endregion Properties

        #region Methods (14)

        /// <summary>
        /// Invokes all button click handlers, manually.
        /// </summary>
        public void DoClick()
        {
            // Raises Click with EventArgs.Empty and does nothing when there are no subscribers.
            // Both release paths and the custom-gesture match call this.
            if (Click != null)
            {
                Click(this,
                      EventArgs.Empty);
            }
        }

        /// <summary>
        /// This method gets invoked if button gets from no down state into down state.
        /// </summary>
        /// <param name="cursorPosition">The current cursor position.</param>
        /// <remarks> This method does nothing. You MUST override this in derived classes. </remarks>
        protected virtual void InternalActionOnDown(Vector2 cursorPosition)
        {
        }

        /// <summary>
        /// This method gets invoked when control has been disposed.
        /// </summary>
        /// <param name="disposing">
        /// Control has been disposed (false) or not (true).
        /// </param>
        protected override void OnDisposed(bool disposing)
        {
            // Cleanup runs only when disposing is true. That cleanup unsubscribes the tracked
            // gestures and drops every Click handler.
            base.OnDisposed(disposing);

            if (!disposing)
            {
                return;
            }

            // input commands
            ClearInputGestureMappings();

            // event handlers
            Click = null;
        }

        /// <summary>
        /// This method gets invoked if state of that control has been changed.
        /// </summary>
        /// <param name="oldValue">The old (previous) value.</param>
        /// <param name="newValue">The new (current) value.</param>
        protected override void OnStateChanged(CommonVisualState oldValue,
                                               CommonVisualState newValue)
        {
            base.OnStateChanged(oldValue,
                                newValue);

            // Any return to Normal, whether by release, cancel or re-enable, unsubscribes every
            // tracked gesture. A finished touch then no longer reaches this button.
            if (newValue == CommonVisualState.Normal)
            {
                ClearInputGestureMappings();
            }
        }

        /// <summary>
        /// This method gets invoked after control has been added to the game.
        /// </summary>
        protected override void OnAddedToGame()
        {
            // The gestures are registered before the base class runs its own added-to-game logic.
            RegisterInputGestureTriggers();
            base.OnAddedToGame();
        }
        private void OnEnabledChanged(bool oldValue,
                                              bool newValue)
        {
            State = newValue ? CommonVisualState.Normal : CommonVisualState.Disabled;
        }
        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void OnInputCommandExecutedEventHandler([NotNull] object sender,
                                                        [NotNull] ExecutedEventArgs<InputGesture> e)
        {
            // An invisible or disabled button ignores the gesture entirely and leaves e.Handled
            // unchanged.
            if (!ActualVisibility || !Enabled)
            {
                return;
            }

            var gesture = e.Parameter;

            #region TouchLocationGesture

            // A touch inside the hit area that is Pressed, or Moved while drag click is allowed,
            // enters Down. A later Released touch inside the area clicks. A release outside the
            // area never clicks.
            var touchLocation = gesture as TouchLocationGesture;
            if (touchLocation != null)
            {
                if (Measurement.IsInRectangle(touchLocation.CurrentAxisValue, ActualPosition, ActualSize, HitBorder, Scale))
                {
                    // Unless AllowDownIfDown is set, an already pressed button skips re-entering
                    // Down.
                    if (this.allowDownIfDown ||
                        State != CommonVisualState.Down)
                    {
                        if (touchLocation.TouchLocationState == TouchLocationState.Pressed ||
                            (touchLocation.TouchLocationState == TouchLocationState.Moved && allowDragClick))
                        {
                            State = CommonVisualState.Down;
                            e.Handled = true;

                            InternalActionOnDown(touchLocation.CurrentAxisValue);

                            // Subscribing lets OnInputGestureStateChanged cancel the press if this
                            // touch later moves too far or leaves the area.
                            AddInputGestureMappings(touchLocation);
                        }
                    }

                    // This runs after the press block on the same gesture. A Pressed or Moved
                    // touch cannot also be Released, so one touch never both presses and clicks.
                    if (State == CommonVisualState.Down &&
                        touchLocation.TouchLocationState == TouchLocationState.Released)
                    {
                        State = CommonVisualState.Normal;
                        e.Handled = true;

                        DoClick();
                    }
                }
            }

            #endregion TouchLocationGesture

            #region MouseKeyGesture

            // Pressing the left mouse key inside the area enters Down, and releasing it inside
            // while Down clicks. Cursor movement is tracked separately through the cursor gesture
            // further down.
            var mouseKey = gesture as MouseKeyGesture;
            if (mouseKey != null)
            {
                if (Measurement.IsInRectangle(mouseKey.CursorPosition, ActualPosition, ActualSize, HitBorder, Scale))
                {
                    if (this.allowDownIfDown ||
                        State != CommonVisualState.Down)
                    {
                        // Fires on every update while the key is held, so (as with touch) a held
                        // key pressed or dragged onto the control puts it into Down, and a
                        // control that allows a repeated Down follows the cursor.
                        if (mouseKey.GestureType == KeyGestureType.KeyPress)
                        {
                            State = CommonVisualState.Down;

                            InternalActionOnDown(mouseKey.CursorPosition);

                            e.Handled = true;
                        }
                    }

                    if (State == CommonVisualState.Down &&
                        mouseKey.GestureType == KeyGestureType.Released)
                    {
                        State = CommonVisualState.Normal;

                        DoClick();

                        e.Handled = true;
                    }
                }
            }

            #endregion MouseKeyGesture

            #region Button.InputGestures

            // A match here clicks regardless of position or current state. It then returns, so
            // cursor handling is skipped for that gesture.
            if (inputGestures.Count > 0)
            {
                for (int i = 0; i < inputGestures.Count; i++)
                {
                    var mappedGesture = inputGestures[i];
                    if (gesture.Equals(mappedGesture))
                    {
                        e.Handled = true;

                        DoClick();
                        return;
                    }
                }
            }

            #endregion Button.InputGestures

            #region MouseCursorGesture

            // While Down, a cursor gesture without drag click cancels the press at once. With drag
            // click, a cursor inside the area is subscribed to so that leaving the area later
            // cancels.
            var mouseCursor = gesture as MouseCursorGesture;
            if (mouseCursor != null && State == CommonVisualState.Down)
            {
                if (!AllowDragClick)
                {
                    State = CommonVisualState.Normal;
                }
                else if (Measurement.IsInRectangle(mouseCursor.CurrentAxisValue, ActualPosition, ActualSize, HitBorder, Scale))
                {
                    AddInputGestureMappings(mouseCursor);
                }
            }

            #endregion MouseCursorGesture
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void OnPreviewExecuted([NotNull] object sender,
                                       [NotNull] PreviewExecutedEventArgs<InputGesture> e)
        {
            // Marking the preview as not continuing keeps the gesture from being routed further
            // for an invisible button.
            if (!ActualVisibility)
            {
                e.ContinueRouting = false;
            }
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void OnInputGestureStateChanged([NotNull] object sender,
                                                [NotNull] EventArgs e)
        {
            #region TouchLocationGesture

            // With drag click off, a touch move cancels the press only if the squared delta
            // exceeds 200 (a delta longer than about 14.1). A delta of (10,10) gives 200 and stays
            // Down, while (10,11) gives 221 and cancels. With drag click on, leaving the hit area
            // cancels.
            var touchLocation = sender as TouchLocationGesture;
            if (touchLocation != null && State == CommonVisualState.Down)
            {
                if (AllowDragClick == false)
                {
                    if (touchLocation.TouchLocationState == TouchLocationState.Moved &&
                        touchLocation.AxisDelta.LengthSquared() > (200))
                    {
                        State = CommonVisualState.Normal;
                    }
                }
                else
                {
                    if (Measurement.IsInRectangle(touchLocation.CurrentAxisValue, ActualPosition, ActualSize, HitBorder, Scale) == false)
                    {
                        State = CommonVisualState.Normal;
                    }
                }
            }

            #endregion TouchLocationGesture

            #region MouseCursorGesture

            // With drag click off, any state change of the tracked cursor cancels the press. With
            // it on, only moving outside the hit area does.
            var mouseCursor = sender as MouseCursorGesture;
            if (mouseCursor != null && State == CommonVisualState.Down)
            {
                if (AllowDragClick == false)
                {
                    State = CommonVisualState.Normal;
                }
                else
                {
                    if (Measurement.IsInRectangle(mouseCursor.CurrentAxisValue, ActualPosition, ActualSize, HitBorder, Scale) == false)
                    {
                        State = CommonVisualState.Normal;
                    }
                }
            }

            #endregion MouseCursorGesture
        }

        private void RegisterInputGestureTriggers()
        {
            #region Left button release

            // Mapping the release is what lets a mouse press end in a click. The factory returns
            // this same instance each time, so the handler receives one object.
            var leftReleaseGesture = new MouseKeyGesture(key: MouseKey.Left,
                                                         gestureType: KeyGestureType.Released);

            InputCommandMappingCollection
                .AddMapping<MouseKeyGesture, InputGesture>(leftReleaseGesture,
                                                           UICommands.InputCommand,
                                                           () => leftReleaseGesture);

            #endregion Left button release

            #region Left button press

            // Mapping the press lets the handler put the button into Down.
            var leftPressGesture = new MouseKeyGesture(key: MouseKey.Left,
                                                       gestureType: KeyGestureType.KeyPress);

            InputCommandMappingCollection
                .AddMapping<MouseKeyGesture, InputGesture>(leftPressGesture,
                                                           UICommands.InputCommand,
                                                           () => leftPressGesture);

            #endregion Left button press

            #region MouseCursorGesture

            // The cursor gesture lets the handler follow the pointer while Down, for drag-click
            // tracking and cancellation.
            var mouseCursor = new MouseCursorGesture();

            InputCommandMappingCollection
                .AddMapping<MouseCursorGesture, InputGesture>(mouseCursor,
                                                              UICommands.InputCommand,
                                                              () => mouseCursor);

            #endregion MouseCursorGesture

            #region Custom InputGestures

            // The gesture variable is declared inside the loop, so each lambda captures its own
            // gesture rather than the last one.
            for (int i = 0; i < inputGestures.Count; i++)
            {
                var gesture = inputGestures[i];
                InputCommandMappingCollection
                    .AddMapping<InputGesture, InputGesture>(gesture,
                                                            UICommands.InputCommand,
                                                            () => gesture);
            }

            #endregion Custom InputGestures
        }

        private void ClearInputGestureMappings()
        {
            // Each gesture is unsubscribed before the list is cleared, so gestures that are no
            // longer tracked stop calling back into this button.
            for (int i = 0; i < mappings.Count; i++)
            {
                mappings[i].StateChanged -= OnInputGestureStateChanged;
                continue;
            }

            mappings.Clear();
        }

        private void AddInputGestureMappings([NotNull] InputGesture gesture)
        {
            // The Contains check prevents a double subscription. A doubled subscription would run
            // the handler twice per change and survive a single unsubscribe in
            // ClearInputGestureMappings.
            if (mappings.Contains(gesture))
            {
                return;
            }

            gesture.StateChanged += OnInputGestureStateChanged;
            mappings.Add(gesture);
        }

        #endregion Methods
    }
}
