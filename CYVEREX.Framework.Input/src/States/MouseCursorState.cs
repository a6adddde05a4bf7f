namespace CYVEREX.Framework.Input.States
{
    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;

    /// <summary>
    /// The representation of a specific state of the cursor of a mouse, which uses a <see cref="Vector2"/> as cursor representation. This is a sealed class.
    /// </summary>
    public sealed class MouseCursorState : AxisState<Vector2>
    {
        // The mouse instance.
        private readonly MouseDevice mouseDevice;

        // The XNA game window instance.
        private readonly GameWindow gameWindow;

        // The current two dim cursor state.
        private Vector2 currentValue;

        // The two dim cursor state of the previous update.
        private Vector2 previousValue;

        // The two dim cursor respectively the two dim axis delata.
        private Vector2 axisDelta;

        // Whether the cursor should be locked within the window or not.
        private bool lockCursorToWindow;

        // Whether the cursor of the mouse should be stopped at window borders or it should be wrapped.
        private bool stopOnWindowBorders;

        internal MouseCursorState([NotNull] MouseDevice mouseDevice, [NotNull] GameWindow gameWindow)
        {
            Validate.ArgumentNotNull(mouseDevice, nameof(mouseDevice));
            Validate.ArgumentNotNull(gameWindow, nameof(gameWindow));

            this.mouseDevice = mouseDevice;
            this.gameWindow = gameWindow;

            // The device may not have updated yet, in which case this is its default state.
            var mouseState = this.mouseDevice.CurrentState;

            Vector2 newValue = new Vector2(mouseState.X, mouseState.Y);
            this.currentValue = newValue;
            // Previous equals current, so HasChanged is false until the first real movement.
            this.previousValue = newValue;
        }

        /// <summary>
        /// Gets the difference between the previous state and the current state.
        /// </summary>
        public override Vector2 AxisDelta
        {
            // Cached by UpdateState and recomputed after clamping or wrapping, so it can differ
            // from Current minus Previous as first read.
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
        /// Gets or sets a value that determines whether the cursor is locked in window bounds or not.
        /// </summary>
        public bool LockCursorToWindow
        {
            get => this.lockCursorToWindow;
            set => this.lockCursorToWindow = value;
        }

        /// <summary>
        /// Gets the previous value of this device axis state.
        /// </summary>
        public override Vector2 PreviousValue
        {
            get => this.previousValue;
        }

        /// <summary>
        /// Gets or sets a value that determines whether to stop the mouse cursor when it hits the border of the window.
        /// The default value is <c>true</c> to stop, otherwise the mouse cursor is wrapped around the border of the window.
        /// </summary>
        public bool StopOnWindowBorders
        {
            get => this.stopOnWindowBorders;
            set => this.stopOnWindowBorders = value;
        }

        /// <summary>
        /// Determines whether the axis state has been changed since the last state update.
        /// </summary>
        /// <returns><c>true</c> if this axis state has been changed, otherwise <c>false</c>.</returns>
        public override bool HasChanged()
        {
            // Tests the cached delta, not current against previous. After a wrap it still reports
            // the real movement.
            return this.axisDelta.X != 0 || this.axisDelta.Y != 0;
        }

        /// <summary>
        /// Updates the current state of this axis state and furthermore all internal states that are necessary for correct tracking of input changes.
        /// </summary>
        /// <param name="gameTime">The time passed since the last call to <see cref="Game.Update(GameTime)"/>.</param>
        public override void UpdateState([NotNull] GameTime gameTime)
        {
            // The old position must be saved before the new read overwrites it.
            this.previousValue = this.currentValue;

            this.currentValue = new Vector2(this.mouseDevice.CurrentState.X, this.mouseDevice.CurrentState.Y);

            // Ticks are zero on the very first update. Resetting previous gives a zero delta
            // instead of a jump from the start value.
            if (gameTime.TotalGameTime.Ticks == 0)
            {
                this.previousValue = this.currentValue;
            }

            // Raw delta before locking. LockOrWrapMouseCursor reads it to rebuild previous after a
            // wrap.
            this.axisDelta = this.currentValue - this.previousValue;

            if (this.LockCursorToWindow)
            {
                this.LockOrWrapMouseCursor();
            }
        }

        private void LockOrWrapMouseCursor()
        {
            var viewport = this.gameWindow.ClientBounds;
            // ClientBounds carries the window's screen offset. Zeroing it gives a window-relative
            // rectangle to compare with the mouse position.
            viewport.X = 0;
            viewport.Y = 0;
            // Contains treats 0 <= x < Width and 0 <= y < Height as inside. The int casts
            // truncate, so -0.5 counts as 0.
            if (!viewport.Contains((int)this.currentValue.X, (int)this.currentValue.Y))
            {
                if (this.StopOnWindowBorders)
                {
                    // Clamp: with Width 800, x = -5 becomes 0 and x = 812 becomes 800.
                    if (this.currentValue.X < 0)
                    {
                        this.currentValue.X = 0;
                    }

                    if (this.currentValue.X > viewport.Width)
                    {
                        this.currentValue.X = viewport.Width;
                    }

                    if (this.currentValue.Y < 0)
                    {
                        this.currentValue.Y = 0;
                    }

                    if (this.currentValue.Y > viewport.Height)
                    {
                        this.currentValue.Y = viewport.Height;
                    }
                }
                else
                {
                    // Wrap: leaving one edge places the cursor on the opposite one. With Width
                    // 800, x = -3 becomes 800.
                    if (this.currentValue.X < 0)
                    {
                        this.currentValue.X = viewport.Width;
                    }

                    if (this.currentValue.X > viewport.Width)
                    {
                        this.currentValue.X = 0;
                    }

                    if (this.currentValue.Y < 0)
                    {
                        this.currentValue.Y = viewport.Height;
                    }

                    if (this.currentValue.Y > viewport.Height)
                    {
                        this.currentValue.Y = 0;
                    }

                    // Rebuilds previous so the delta stays the real movement, not the jump across
                    // the window. For example, previous 2 and current -3 give delta -5; current
                    // wraps to 800, previous becomes 805, delta stays -5.
                    this.previousValue = this.currentValue - this.axisDelta;
                }

                // When clamping, the delta shrinks to the movement that fits. Previous 795,
                // current 812 clamped to 800 gives 5.
                this.axisDelta = this.currentValue - this.previousValue;

                // Moves the system cursor so the next read starts from the adjusted position.
                MouseDevice.SetCursorPosition((int)this.currentValue.X, (int)this.currentValue.Y);
            }
        }
    }
}
