/*
 * Base class for an input device. A subclass sets its key state, adds axis states keyed by id,
 * reads the hardware in UpdateState and builds gesture monitors for gestures meant for it. Update
 * first runs UpdateState and then updates every axis state. GetGestureMonitor checks the gesture's
 * device type before handing off to the subclass.
 */
namespace CYVEREX.Framework.Input
{
    using System;
    using System.Collections.Generic;
    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;
    using Microsoft.Xna.Framework;
    using CYVEREX.Framework.Input.Gestures;
    using CYVEREX.Framework.Input.States;

    public abstract class InputDevice
    {
        #region Fields

        /// <summary>
        /// Keyed by axis id, and each id can be added once.
        /// </summary>
        private readonly Dictionary<object, IAxisState> axisStates = new Dictionary<object, IAxisState>();
        private readonly string name;
        private IKeysState keysState;
        private PlayerIndex? playerIndex;

        #endregion

        #region Constructors and Destructors

        protected InputDevice([NotNull] string name, [CanBeNull] PlayerIndex? playerIndex)
        {
            this.name = name;
            this.SetPlayerIndex(playerIndex);
        }

        #endregion

        #region Public Properties

        #region Properties

        /// <summary>
        /// Exposes the live dictionary, so changes made through it affect what Update iterates.
        /// </summary>
        [NotNull]
        public Dictionary<object, IAxisState> AxisStates
        {
            get
            {
                return this.axisStates;
            }
        }

        [CanBeNull]
        public IKeysState KeysState
        {
            get
            {
                return this.keysState;
            }
        }

        private void AssignKeysState(IKeysState value)
        {
            this.keysState = value;
        }

        #endregion

        [NotNull]
        public string Name
        {
            get
            {
                return this.name;
            }
        }

        [CanBeNull]
        public PlayerIndex? PlayerIndex
        {
            get
            {
                return this.playerIndex;
            }
        }

        private void SetPlayerIndex(PlayerIndex? value)
        {
            this.playerIndex = value;
        }

        #endregion

        #region Public Methods and Operators

        public abstract bool IsConnected { get; }

        public void Update([NotNull] GameTime gameTime)
        {
            // Runs before the axis loop, so the subclass's reading of the device comes first on
            // each update.
            this.UpdateState();

            foreach (IAxisState axisState in this.axisStates.Values)
            {
                axisState.UpdateState(gameTime);
            }
        }

        [NotNull]
        public InputGestureMonitor GetGestureMonitor<TInputGesture>([NotNull] TInputGesture gesture)
            where TInputGesture : InputGesture
        {
            Validate.ArgumentNotNull(gesture, "gesture");
            // Compares against the device's exact runtime type, so a gesture made for a base
            // device type does not match a derived device.
            if (gesture.DeviceType != this.GetType())
            {
                throw new InvalidOperationException(Messages.InputDevice_GetGestureMonitor_GestureDeviceType);
            }

            return this.CreateGestureMonitor(gesture);
        }

        #endregion

        #region Methods

        [NotNull]
        protected abstract InputGestureMonitor CreateGestureMonitor<TInputGesture>([NotNull] TInputGesture gesture)
            where TInputGesture : InputGesture;

        protected void AddAxisState<TAxis>([NotNull] object axisId, [NotNull] AxisState<TAxis> axisState)
        {
            // Dictionary.Add throws ArgumentException for an id already present.
            this.axisStates.Add(axisId, axisState);
        }

        /// <summary>
        /// Replaces any key state set before.
        /// </summary>
        protected void SetKeysState([NotNull] IKeysState keysState)
        {
            this.AssignKeysState(keysState);
        }

        protected abstract void UpdateState();

        #endregion
    }
}
