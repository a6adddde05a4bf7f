namespace Tests.Input
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CYVEREX.Framework;
    using CYVEREX.Framework.Commands;
    using CYVEREX.Framework.DependencyInjection;
    using CYVEREX.Framework.Hierarchy;
    using CYVEREX.Framework.Input;
    using CYVEREX.Framework.Input.Gestures;
    using CYVEREX.Framework.Input.States;
    using Microsoft.Xna.Framework;
    using Xunit;
    using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;

    /// <summary>
    /// The input pipeline as the desktop game builds it: an <see cref="InputComponent"/> with one <see cref="MouseDevice"/>
    /// for player one, registrations through the <see cref="IInputManager"/> it publishes in the container.
    /// </summary>
    public sealed class InputPipelineTests : IDisposable
    {
        private readonly MouseRig rig = new MouseRig();

        public void Dispose()
        {
            this.rig.Dispose();
        }

        [Fact]
        public void MouseKeyGesturesExecuteTheirCommandOnAnInGameListenerAsTheirTypeSays()
        {
            this.rig.Map(new MouseKeyGesture(key: MouseKey.Left, gestureType: KeyGestureType.KeyDown));
            this.rig.Map(new MouseKeyGesture(key: MouseKey.Left, gestureType: KeyGestureType.Released));
            this.rig.Map(new MouseKeyGesture(MouseKey.LeftButton, KeyGestureType.KeyPress));
            // No touch panel on the desktop: this mapping gets no monitor and is skipped.
            this.rig.Map(new TouchLocationGesture());
            Listener listener = this.rig.Listen();

            this.rig.MoveTo(40, 50);
            this.rig.Frame();
            this.rig.Press();
            this.rig.Frame(3);
            this.rig.Release();
            this.rig.Frame(2);

            Assert.Equal(1, listener.Count(KeyGestureType.KeyDown));
            Assert.Equal(3, listener.Count(KeyGestureType.KeyPress));
            Assert.Equal(1, listener.Count(KeyGestureType.KeyUp));
            Assert.Equal(5, listener.Received.Count);
            Assert.Equal(new Vector2(40, 50), listener.CursorPositions[0]);
        }

        [Fact]
        public void DragAndCursorGesturesReportTheirAxisValues()
        {
            this.rig.Map(new MouseDragGesture());
            this.rig.Map(new MouseCursorGesture());
            Listener listener = this.rig.Listen();
            this.rig.MoveTo(100, 100);
            this.rig.Frame();
            this.rig.Press();
            this.rig.Frame();
            listener.Clear();

            this.rig.MoveTo(130, 90);
            this.rig.Frame();

            Assert.Equal(new[] { new Vector2(30, -10) }, listener.DragDeltas);
            Assert.Equal(new[] { new Vector2(130, 90) }, listener.CursorValues);
            Assert.Equal(new[] { new Vector2(30, -10) }, listener.CursorDeltas);

            // Released, the cursor still moves but nothing is dragged.
            this.rig.Release();
            this.rig.Frame();
            this.rig.MoveTo(135, 95);
            this.rig.Frame();

            Assert.Single(listener.DragDeltas);
            Assert.Equal(new Vector2(135, 95), listener.CursorValues.Last());
        }

        [Fact]
        public void ListenersOutOfTheGameOrRemovedGetNothing()
        {
            this.rig.Map(new MouseKeyGesture(MouseKey.Left, KeyGestureType.KeyDown));
            Listener listening = this.rig.Listen();
            Listener outOfGame = this.rig.Listen(inGame: false);
            Listener leaving = this.rig.Listen();
            leaving.SaveCommandBindings(false);

            this.rig.Click();

            Assert.Single(listening.Received);
            Assert.Empty(outOfGame.Received);
            Assert.Empty(leaving.Received);

            this.rig.Manager.RemoveInputListener(PlayerIndex.One, this.rig, listening);
            this.rig.Manager.RemoveInputListener(PlayerIndex.One, this.rig, listening);
            this.rig.Click();

            Assert.Single(listening.Received);
        }

        [Fact]
        public void ListenerChangesMadeByAHandlerTakeEffectOnTheNextFrame()
        {
            this.rig.Map(new MouseKeyGesture(MouseKey.Left, KeyGestureType.KeyDown));
            this.rig.Map(new MouseKeyGesture(MouseKey.Left, KeyGestureType.KeyPress));
            Listener first = this.rig.Listen();
            var second = new Listener(true);
            first.OnInput = gesture =>
                {
                    // As a form does when it shows a dialog: the listener under the id is swapped.
                    this.rig.Manager.RemoveInputListener(PlayerIndex.One, this.rig, first);
                    this.rig.Manager.AddInputListener(PlayerIndex.One, this.rig, second);
                    first.OnInput = null;
                };

            this.rig.Press();
            this.rig.Frame();

            // The rest of the frame still goes to the first listener.
            Assert.Equal(2, first.Received.Count);
            Assert.Empty(second.Received);

            this.rig.Frame();

            Assert.Equal(2, first.Received.Count);
            Assert.Equal(1, second.Count(KeyGestureType.KeyPress));
        }

        [Fact]
        public void AMappingAddedByTwoSetsIsCountedOnceEachAndSurvivesTheFirstRemoval()
        {
            // The root counts each mapping it stores, as a root form does with its own collection.
            this.rig.Mappings.CollectionChanged += (sender, e) =>
                {
                    if (e.Action == CYVEREX.Framework.Collections.NotifyCollectionChangedAction.Add)
                    {
                        foreach (IInputCommandMapping item in e.NewItems.ToList())
                        {
                            this.rig.Mappings.AddOrIncrement(item);
                        }
                    }
                };
            Listener listener = this.rig.Listen();
            InputCommandMappingCollection first = MouseRig.MappingSet();
            InputCommandMappingCollection second = MouseRig.MappingSet();

            this.rig.Mappings.AddOrIncrement(first[0]);
            this.rig.Mappings.AddOrIncrement(second[0]);
            this.rig.Click();

            Assert.Single(this.rig.Mappings);
            Assert.Single(listener.Received);

            this.rig.Mappings.RemoveOrDecrement(first[0]);
            this.rig.Click();

            Assert.Single(this.rig.Mappings);
            Assert.Equal(2, listener.Received.Count);

            this.rig.Mappings.RemoveOrDecrement(second[0]);
            this.rig.Click();

            Assert.Empty(this.rig.Mappings);
            Assert.Equal(2, listener.Received.Count);
        }

        [Fact]
        public void UncountedMappingsAndForeignGesturesAreRejectedWithAMessage()
        {
            InputCommandMappingCollection set = MouseRig.MappingSet();

            var removal = Assert.Throws<InvalidOperationException>(() => set.RemoveOrDecrement(set[0]));
            var monitor = Assert.Throws<InvalidOperationException>(() => this.rig.Mouse.GetGestureMonitor(new TouchLocationGesture()));

            Assert.False(string.IsNullOrEmpty(removal.Message));
            Assert.False(string.IsNullOrEmpty(monitor.Message));
            Assert.NotEqual(removal.Message, monitor.Message);
        }
    }

    /// <summary>
    /// An entity that counts the test command's executions and copies the gesture data at that moment.
    /// </summary>
    internal sealed class Listener : GameObject
    {
        public readonly List<InputGesture> Received = new List<InputGesture>();
        public readonly List<Vector2> CursorPositions = new List<Vector2>();
        public readonly List<Vector2> DragDeltas = new List<Vector2>();
        public readonly List<Vector2> CursorValues = new List<Vector2>();
        public readonly List<Vector2> CursorDeltas = new List<Vector2>();

        public Listener(bool inGame)
            : base(null, null)
        {
            this.CreateCommandBinding(MouseRig.Command).Executed += this.OnExecuted;
            if (inGame)
            {
                this.SaveCommandBindings(true);
            }
        }

        public Action<InputGesture> OnInput { get; set; }

        public void Clear()
        {
            this.Received.Clear();
            this.DragDeltas.Clear();
            this.CursorValues.Clear();
            this.CursorDeltas.Clear();
        }

        public int Count(KeyGestureType gestureType)
        {
            return this.Received.OfType<MouseKeyGesture>().Count(g => g.GestureType == gestureType);
        }

        private void OnExecuted(object sender, ExecutedEventArgs<InputGesture> e)
        {
            this.Received.Add(e.Parameter);
            var key = e.Parameter as MouseKeyGesture;
            var drag = e.Parameter as MouseDragGesture;
            var cursor = e.Parameter as MouseCursorGesture;
            if (key != null)
            {
                this.CursorPositions.Add(key.CursorPosition);
            }

            if (drag != null)
            {
                this.DragDeltas.Add(drag.Delta);
            }

            if (cursor != null)
            {
                this.CursorValues.Add(cursor.CurrentAxisValue);
                this.CursorDeltas.Add(cursor.AxisDelta);
            }

            if (this.OnInput != null)
            {
                this.OnInput(e.Parameter);
            }
        }
    }

    /// <summary>
    /// Drives the input component one update at a time. The cursor is placed with <see cref="MouseDevice.SetCursorPosition"/>;
    /// the left button gets real X events from xdotool (under Xvfb), and SDL's event queue is pumped before each update, as
    /// the game loop does before it updates.
    /// </summary>
    internal sealed class MouseRig : IDisposable
    {
        public static readonly RoutedCommand<InputGesture> Command = new RoutedCommand<InputGesture>(
            "InputTestCommand", typeof(MouseRig), CommandRoutingStrategy.Direct, HierarchyRange.Self, false);

        private static readonly TimeSpan Step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        private readonly InstanceContainer container = new InstanceContainer();

        private readonly InputComponent component;

        private TimeSpan total = TimeSpan.FromSeconds(1);

        private bool pressed;

        public MouseRig()
        {
            TestGame game = TestGame.Instance;
            this.component = new InputComponent(game, this.container);
            this.Manager = this.container.Resolve<IInputManager>();
            this.Mouse = new MouseDevice(PlayerIndex.One, game.Window);
            this.component.AddDevice(this.Mouse);
            this.Mappings = new InputCommandMappingCollection();
            this.Manager.AddInputConfiguration(PlayerIndex.One, this, this.Mappings);
            this.Release();
            this.MoveTo(10, 10);
            this.Frame();
        }

        public IInputManager Manager { get; private set; }

        public MouseDevice Mouse { get; private set; }

        public InputCommandMappingCollection Mappings { get; private set; }

        /// <summary>A set with one left-button press mapping, as a button fills its own.</summary>
        public static InputCommandMappingCollection MappingSet()
        {
            var set = new InputCommandMappingCollection();
            var gesture = new MouseKeyGesture(MouseKey.Left, KeyGestureType.KeyDown);
            set.AddMapping(gesture, Command, () => (InputGesture)gesture);
            return set;
        }

        public void Map(InputGesture gesture)
        {
            this.Mappings.AddMapping(gesture, Command, () => gesture);
        }

        public Listener Listen(bool inGame = true)
        {
            var listener = new Listener(inGame);
            this.Manager.AddInputListener(PlayerIndex.One, this, listener);
            return listener;
        }

        public void MoveTo(int x, int y)
        {
            MouseDevice.SetCursorPosition(x, y);
        }

        public void Press()
        {
            RealMouse.SetLeftButton(true);
            this.pressed = true;
        }

        public void Release()
        {
            RealMouse.SetLeftButton(false);
            this.pressed = false;
        }

        public void Click()
        {
            this.Press();
            this.Frame();
            this.Release();
            this.Frame();
        }

        public void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                RealMouse.PumpEvents();
                this.total += Step;
                this.component.Update(new GameTime(this.total, Step));
            }
        }

        public void Dispose()
        {
            if (this.pressed)
            {
                this.Release();
            }

            this.Manager.RemoveInputConfiguration(PlayerIndex.One, this);
            this.component.Dispose();
            this.container.Dispose();
        }
    }
}
