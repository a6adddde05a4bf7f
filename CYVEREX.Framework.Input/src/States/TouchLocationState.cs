namespace CYVEREX.Framework.Input.States
{
    using TalriTia.Net.Annotations;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input.Touch;
    using XnaTouchLocationState = Microsoft.Xna.Framework.Input.Touch.TouchLocationState;

    /// <summary>
    /// The representation of a specific state of the cursor of a touch panel, which uses a <see cref="Vector2"/> as location representation. This is a sealed class.
    /// </summary>
    public sealed class TouchLocationState : AxisState<Vector2>
    {
        // The touch panel.
        private readonly TouchPanelDevice touchPanel;

        // The ID of this touch location state.
        private readonly int id;

        // The current two dim cursor state.
        private Vector2 currentValue;

        // The part of the touch collection w.r.t. this location state.
        private TouchLocation touchLocation;

        // The two dim cursor respectively the two dim axis delata.
        private Vector2 axisDelta;

        // The two dim cursor state of the previous update.
        private Vector2 previousValue;

        // The touch location state of the previous update.
        private XnaTouchLocationState previousState;

        internal TouchLocationState([NotNull] TouchPanelDevice touchPanel, int id)
        {
            // id is used as a position in the panel's CurrentState collection.
            this.touchPanel = touchPanel;
            this.id = id;
        }

        /// <summary>
        /// Gets the difference between the previous state and the current state.
        /// </summary>
        public override Vector2 AxisDelta
        {
            get => this.axisDelta;
        }

        /// <summary>
        /// Gets the current value of this axis state.
        /// </summary>
        public override Vector2 CurrentValue
        {
            get => this.currentValue;
        }

        /// <summary>
        /// Gets the previous value of this device axis state.
        /// </summary>
        public override Vector2 PreviousValue
        {
            get => this.previousValue;
        }

        /// <summary>
        /// Gets the touch location state.
        /// </summary>
        /// <value>The state.</value>
        public XnaTouchLocationState State
        {
            // Reflects the last location read. Before any valid read it is the default
            // TouchLocation state.
            get => this.touchLocation.State;
        }

        /// <summary>
        /// Determines whether the axis state has been changed since the last state update.
        /// </summary>
        /// <returns><c>true</c> if this axis state has been changed, otherwise <c>false</c>.</returns>
        public override bool HasChanged()
        {
            // A state differing from the previous update always counts as a change. An unchanged
            // state counts only while Moved: Pressed then Pressed gives false, Moved then Moved
            // gives true.
            if (this.touchLocation.State == this.previousState)
            {
                return this.touchLocation.State == XnaTouchLocationState.Moved;
            }

            return true;
        }

        /// <summary>
        /// Updates the current state of this axis state and furthermore all internal states that are necessary for correct tracking of input changes.
        /// </summary>
        /// <param name="gameTime">The time passed since the last call to <see cref="Game.Update(GameTime)" />.</param>
        public override void UpdateState(GameTime gameTime)
        {
            // Records the state from the previous update before touchLocation is replaced.
            // HasChanged compares against it.
            this.previousState = this.touchLocation.State;

            // With fewer touches than id, position, delta and location keep their last values.
            if (this.id >= this.touchPanel.CurrentState.Count)
            {
                return;
            }

            this.touchLocation = this.touchPanel.CurrentState[this.id];
            // An Invalid entry is stored, but the position and delta are left unchanged.
            if (this.touchLocation.State == XnaTouchLocationState.Invalid)
            {
                return;
            }

            // The old position must be saved before the new one is read.
            this.previousValue = this.currentValue;
            this.currentValue = new Vector2(this.touchLocation.Position.X, this.touchLocation.Position.Y);
            // Ticks are zero on the first update. This gives a zero delta instead of a jump from
            // (0, 0).
            if (gameTime.TotalGameTime.Ticks == 0)
            {
                this.previousValue = this.currentValue;
            }

            this.axisDelta = this.currentValue - this.previousValue;
        }
    }
}
