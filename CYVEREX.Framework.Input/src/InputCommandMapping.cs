/*
 * Binds one input gesture to a routed command and a function that yields the command's parameter.
 * CreateGestureMonitor must get a monitor from a device before Update or ClearState runs. Update
 * advances the monitor and, if it fired, executes the command on each entity in the given list
 * that is in the game. A usage count tracks how many holders share the mapping.
 */
namespace CYVEREX.Framework.Input
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;
    using Microsoft.Xna.Framework;
    using CYVEREX.Framework.Commands;
    using CYVEREX.Framework.Hierarchy;
    using CYVEREX.Framework.Input.Gestures;
    using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

    [UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
    public sealed class InputCommandMapping<TInputGesture, TCommandParameter> : IInputCommandMapping
        where TInputGesture : InputGesture
    {
        #region Fields

        private readonly Func<TCommandParameter> getCommandParameterFunction;
        private readonly TInputGesture inputGesture;
        /// <summary>
        /// Starts at 0, so IsNotUsed is true until IncrementUsage runs.
        /// </summary>
        private int usageCount;
        /// <summary>
        /// Null until CreateGestureMonitor runs and again after RemoveGestureMonitor; ClearState
        /// and Update need it set.
        /// </summary>
        private InputGestureMonitor inputGestureMonitor;
        private RoutedCommand<TCommandParameter> routedCommand;

        #endregion

        #region Constructors and Destructors

        [SuppressMessage(
            "Microsoft.Design",
            "CA1006:DoNotNestGenericTypesInMemberSignatures",
            Justification = "As designed.")]
        public InputCommandMapping(
            [NotNull] TInputGesture inputGesture,
            [NotNull] RoutedCommand<TCommandParameter> command,
            [NotNull] Func<TCommandParameter> getCommandParameterFunction)
        {
            this.inputGesture = inputGesture;
            this.getCommandParameterFunction = getCommandParameterFunction;
            this.SetCommand(command);
        }

        #endregion

        #region Properties

        public RoutedCommand<TCommandParameter> Command
        {
            get
            {
                return this.routedCommand;
            }
        }

        private void SetCommand(RoutedCommand<TCommandParameter> value)
        {
            this.routedCommand = value;
        }

        [NotNull]
        public InputGesture Gesture
        {
            get
            {
                return this.inputGesture;
            }
        }

        public bool IsNotUsed
        {
            get
            {
                return this.usageCount == 0;
            }
        }

        public bool HasGestureMonitor
        {
            get
            {
                return this.inputGestureMonitor != null;
            }
        }

        #endregion

        public void ClearState()
        {
            this.inputGestureMonitor.ClearState();
        }

        public void CreateGestureMonitor([NotNull] InputDevice inputDevice)
        {
            // If the device throws because the gesture belongs to another device type, the earlier
            // monitor stays in place.
            this.inputGestureMonitor = inputDevice.GetGestureMonitor(this.inputGesture);
        }

        public void DecrementUsage()
        {
            // The count never drops below 0; a decrement at 0 throws instead.
            if (this.usageCount > 0)
            {
                this.usageCount--;
            }
            else
            {
                throw new InvalidOperationException(
                    Messages.InputCommandMapping_DecrementUsage_Must_be_grater_than_zero);
            }
        }

        public void IncrementUsage()
        {
            this.usageCount++;
        }

        public void RemoveGestureMonitor()
        {
            this.inputGestureMonitor = null;
        }

        public void Update(GameTime gameTime, IList<GameEntity> gameEntities)
        {
            // The monitor is updated even when the list is empty, so its per-frame state keeps
            // advancing.
            this.inputGestureMonitor.Update(gameTime);

            if (!this.inputGestureMonitor.IsExecuted)
            {
                return;
            }

            // Entities are visited in list order, and each one gets its own execution.
            for (int i = 0; i < gameEntities.Count; i++)
            {
                GameEntity gameEntity = gameEntities[i];

                this.ExecuteCommand(gameEntity);
            }
        }

        #region Methods

        private void ExecuteCommand([NotNull] GameEntity entity)
        {
            if (entity.IsInGame)
            {
                // The parameter function is called once per in-game entity, so three in-game
                // entities cause three calls.
                this.Command.Execute(entity, this.getCommandParameterFunction());
            }
        }

        #endregion
    }
}
