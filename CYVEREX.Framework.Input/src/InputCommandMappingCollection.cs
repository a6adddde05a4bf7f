/*
 * Keeps an observable list of input command mappings with shared use counting. Adding a mapping
 * whose gesture is already present increments that entry's count instead of adding it. Removing
 * decrements the matching entry and drops every entry whose count is zero.
 */
namespace CYVEREX.Framework.Input
{
    using System;
    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;
    using CYVEREX.Framework.Commands;
    using CYVEREX.Framework.Collections;
    using CYVEREX.Framework.Input.Gestures;

    public sealed class InputCommandMappingCollection : ObservableCollection<IInputCommandMapping>
    {
        #region Public Methods and Operators

        public void AddMapping<TInputGesture, TCommandParameter>(
            [NotNull] TInputGesture inputGesture,
            [NotNull] RoutedCommand<TCommandParameter> command,
            [NotNull] Func<TCommandParameter> getCommandParameterFunction)
            where TInputGesture : InputGesture
        {
            Validate.ArgumentNotNull(inputGesture, "inputGesture");
            Validate.ArgumentNotNull(command, "command");
            Validate.ArgumentNotNull(getCommandParameterFunction, "getCommandParameterFunction");

            InputCommandMapping<TInputGesture, TCommandParameter> mapping =
                new InputCommandMapping<TInputGesture, TCommandParameter>(
                    inputGesture, command, getCommandParameterFunction);

            this.Add(mapping);
        }

        public void AddOrIncrement(IInputCommandMapping mapping)
        {
            bool used = false;

            for (int i = 0, count = this.Count; i < count; i++)
            {
                IInputCommandMapping inputCommandMapping = this[i];

                // Matches on the Gesture property with ==; only the first match is incremented,
                // and the passed mapping is then not added.
                if (inputCommandMapping.Gesture == mapping.Gesture)
                {
                    inputCommandMapping.IncrementUsage();
                    used = true;
                    break;
                }
            }

            if (!used)
            {
                // The added mapping keeps whatever usage count it already has, which is 0 for a
                // freshly built one.
                this.Add(mapping);
            }
        }

        public void RemoveOrDecrement(IInputCommandMapping mapping)
        {
            for (int i = 0, count = this.Count; i < count; i++)
            {
                IInputCommandMapping inputCommandMapping = this[i];

                if (inputCommandMapping.Gesture == mapping.Gesture)
                {
                    inputCommandMapping.DecrementUsage();
                }

                // Checked for every entry, not only the match, so any unused entry is removed in
                // the same pass.
                if (inputCommandMapping.IsNotUsed)
                {
                    this.Remove(inputCommandMapping);
                    // Shrinking the bound and stepping i back makes the loop revisit the index the
                    // next entry slid into.
                    count--;
                    i--;
                }
            }
        }

        #endregion
    }
}
