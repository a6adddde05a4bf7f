using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;

using TalriTia.Net.Annotations;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Collections
{
    /// <summary>
    /// Represents an observable StringBuilder.
    /// </summary>
    [UsedImplicitly(ImplicitUseKindFlags.Access | ImplicitUseKindFlags.Assign | ImplicitUseKindFlags.InstantiatedWithFixedConstructorSignature, ImplicitUseTargetFlags.WithMembers)]
    public sealed partial class ObservableStringBuilder : IDisposable
    {
        #region Fields

        /// <summary>
        /// Set to null only by Dispose; every other member assumes it is non-null.
        /// </summary>
        private StringBuilder builder;
        /// <summary>
        /// Meaningful only while isChangeEventSuppressed is true; it records whether any edit
        /// happened during the current suppression.
        /// </summary>
        private bool          hasPendingChange;
        private bool          isChangeEventSuppressed;
        private bool          isDisposed;
        private EventHandler  changed;

        #endregion
        #region  Events

        /// <summary>
        /// Occurs when the string builder is changed.
        /// </summary>
        public event EventHandler Changed
        {
            // Delegates are immutable, so a new combined delegate is built and swapped in with
            // CompareExchange. If another thread replaced the handler list between the read and
            // the swap, the loop retries with the newer list, so no subscription is lost without
            // taking a lock.
            add
            {
                EventHandler initial;
                EventHandler combined;
                do
                {
                    initial  = changed;
                    combined = (EventHandler)Delegate.Combine(initial, value);
                } while (initial != System.Threading.Interlocked.CompareExchange(ref changed, combined, initial));
            }

            // Mirrors the add loop. Removing a handler that was never added leaves the list
            // unchanged and still completes the swap.
            remove
            {
                EventHandler initial;
                EventHandler sub;
                do
                {
                    initial = changed;
                    sub     = (EventHandler)Delegate.Remove(initial, value);
                } while (initial != System.Threading.Interlocked.CompareExchange(ref changed, sub, initial));
            }
        }

        #endregion
        #region Properties

        public int Capacity
        {
            // The capacity and length setters and the indexer setter write to the builder directly
            // and raise no Changed event, even when they alter the text.
            get { return builder.Capacity; }
            set { builder.Capacity = value; }
        }

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value>The length.</value>
        public int Length
        {
            get { return builder.Length; }
            // Shortening truncates the text; lengthening pads it with '\0' characters.
            set { builder.Length = value; }
        }

        /// <summary>
        /// Gets the maximum capacity.
        /// </summary>
        /// <value>The maximum capacity.</value>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic",
            Justification = "As designed.")]
        public int MaxCapacity { get { return int.MaxValue; } }

        /// <summary>
        /// Gets or sets the character at position <paramref name="index" />.
        /// </summary>
        /// <value>The character.</value>
        /// <param name="index">The index.</param>
        /// <returns>The character at position <paramref name="index"/>.</returns>
        public char this[int index]
        {
            get { return builder[index]; }
            set { builder[index] = value; }
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableStringBuilder"/> class.
        /// </summary>
        public ObservableStringBuilder()
        {
            builder = new StringBuilder();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableStringBuilder"/> class that holds the given text.
        /// </summary>
        /// <param name="value">The initial text.</param>
        public ObservableStringBuilder([CanBeNull] string value)
        {
            builder = new StringBuilder(value);
        }

        #endregion
        #region Methods

        #region Operators

        /// <summary>
        /// Implicits the conversion from <see cref="String"/>.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The converted string builder.</returns>
        public static implicit operator ObservableStringBuilder([NotNull] string value)
        {
            // Each conversion creates a new instance, so handlers attached to an earlier instance
            // are not carried over.
            return new ObservableStringBuilder(value);
        }

        /// <summary>
        /// Implicits the conversion to <see cref="StringBuilder"/>.
        /// </summary>
        /// <param name="stringBuilder">The value.</param>
        /// <returns>The converted StringBuilder.</returns>
        public static implicit operator StringBuilder([NotNull] ObservableStringBuilder stringBuilder)
        {
            // Returns the inner builder itself, not a copy. Edits made through it change this
            // instance's text but never raise Changed.
            return stringBuilder.builder;
        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Append

        /// <summary>
        /// Appends the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder Append(sbyte value)
        {
            builder.Append(value);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder Append(decimal value)
        {
            builder.Append(value);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder Append(bool value)
        {
            builder.Append(value);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder Append(uint value)
        {
            builder.Append(value);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder Append(ushort value)
        {
            builder.Append(value);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder Append(char value)
        {
            builder.Append(value);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder Append(float value)
        {
            // Floating point and decimal values are formatted with the current culture, so the
            // decimal separator depends on the thread culture.
            builder.Append(value);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder Append(double value)
        {
            builder.Append(value);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder Append(long value)
        {
            builder.Append(value);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder Append(short value)
        {
            builder.Append(value);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder Append(int value)
        {
            builder.Append(value);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        /// <param name="charCount">The char count.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder Append([NotNull] char[] value, int startIndex, int charCount)
        {
            builder.Append(value, startIndex, charCount);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder Append([NotNull] string value)
        {
            builder.Append(value);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder Append(byte value)
        {
            builder.Append(value);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="repeatCount">The repeat count.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder Append(char value, int repeatCount)
        {
            // Appends the character repeatCount times, so ('-', 3) appends "---". A repeatCount of
            // 0 appends nothing but still raises Changed.
            builder.Append(value, repeatCount);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder Append([NotNull] object value)
        {
            // A null value appends nothing, yet Changed is still raised.
            builder.Append(value);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder Append(ulong value)
        {
            builder.Append(value);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        /// <param name="count">The count.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder Append([NotNull] string value, int startIndex, int count)
        {
            builder.Append(value, startIndex, count);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder Append([NotNull] char[] value)
        {
            builder.Append(value);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="arguments">The arguments.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        [StringFormatMethod("format")]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider",
            MessageId = "System.Text.StringBuilder.AppendFormat(System.String,System.Object[])",
            Justification = "As designed.")]
        public ObservableStringBuilder AppendFormat([NotNull] string format, [NotNull] params object[] arguments)
        {
            // Without a provider, formatting uses the current culture. A format error throws
            // before OnChanged, so no event is raised.
            builder.AppendFormat(format, arguments);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="argument0">The argument0.</param>
        /// <param name="argument1">The argument1.</param>
        /// <returns>
        /// A reference to this instance after the append operation has completed.
        /// </returns>
        [NotNull]
        [StringFormatMethod("format")]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider",
            MessageId = "System.Text.StringBuilder.AppendFormat(System.String,System.Object[])",
            Justification = "As designed.")]
        public ObservableStringBuilder AppendFormat(
            [NotNull] string format, [NotNull] object argument0, [NotNull] object argument1)
        {
            builder.AppendFormat(format, argument0, argument1);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="argument0">The argument0.</param>
        /// <param name="argument1">The argument1.</param>
        /// <param name="argument2">The argument2.</param>
        /// <returns>
        /// A reference to this instance after the append operation has completed.
        /// </returns>
        [NotNull]
        [StringFormatMethod("format")]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider",
            MessageId = "System.Text.StringBuilder.AppendFormat(System.String,System.Object[])",
            Justification = "As designed.")]
        public ObservableStringBuilder AppendFormat(
            [NotNull] string format, [NotNull] object argument0, [NotNull] object argument1, [NotNull] object argument2)
        {
            builder.AppendFormat(format, argument0, argument1, argument2);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified format.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="format">The format.</param>
        /// <param name="arguments">The arguments.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        [StringFormatMethod("format")]
        public ObservableStringBuilder AppendFormat(
            [NotNull] IFormatProvider provider, [NotNull] string format, [NotNull] params object[] arguments)
        {
            // The provider controls number and date formatting, which makes the output independent
            // of the thread culture.
            builder.AppendFormat(provider, format, arguments);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the specified format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="argument0">The argument0.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        [StringFormatMethod("format")]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider",
            MessageId = "System.Text.StringBuilder.AppendFormat(System.String,System.Object[])",
            Justification = "As designed.")]
        public ObservableStringBuilder AppendFormat([NotNull] string format, [NotNull] object argument0)
        {
            builder.AppendFormat(format, argument0);
            OnChanged();

            return this;
        }

        #endregion

        #region AppendLine

        /// <summary>
        /// Appends the line.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder AppendLine([NotNull] string value)
        {
            builder.AppendLine(value);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Appends the line.
        /// </summary>
        /// <returns>A reference to this instance after the append operation has completed.</returns>
        [NotNull]
        public ObservableStringBuilder AppendLine()
        {
            // Appends Environment.NewLine, whose value depends on the platform.
            builder.AppendLine();
            OnChanged();

            return this;
        }

        #endregion

        #region Clear

        [NotNull]
        public ObservableStringBuilder Clear()
        {
            // Raises Changed even when the text was already empty.
            builder.Remove(0, this.builder.Length);
            OnChanged();

            return this;
        }

        /// <summary>
        /// Ensures the capacity.
        /// </summary>
        /// <param name="capacity">The capacity.</param>
        /// <returns>Returns the result.</returns>
        public int EnsureCapacity(int capacity)
        {
            // Only capacity can change here, never the text, so no event is raised. Returns the
            // capacity after the call, which may be larger than requested.
            return builder.EnsureCapacity(capacity);
        }

        #endregion

        #region Equals

        /// <summary>
        /// StringBuilder.Equals also compares Capacity and MaxCapacity, so equal text with a
        /// different capacity gives false. A null argument gives false.
        /// </summary>
        public bool Equals([NotNull] StringBuilder sb)
        {
            return builder.Equals(sb);
        }

        #endregion

        #region Insert

        [NotNull]
        public ObservableStringBuilder Insert(int index, [NotNull] string value, int count)
        {
            // Inserts value count times at index. For example, Insert(0, "ab", 3) on "x" gives
            // "abababx". A count of 0 leaves the text unchanged but still raises Changed.
            builder.Insert(index, value, count);
            OnChanged();

            return this;
        }

        [NotNull]
        public ObservableStringBuilder Insert(int index, [NotNull] string value)
        {
            builder.Insert(index, value);
            OnChanged();

            return this;
        }

        [NotNull]
        public ObservableStringBuilder Insert(int index, [NotNull] char[] value)
        {
            builder.Insert(index, value);
            OnChanged();

            return this;
        }

        [NotNull]
        public ObservableStringBuilder Insert(int index, [NotNull] char[] value, int startIndex, int charCount)
        {
            builder.Insert(index, value, startIndex, charCount);
            OnChanged();

            return this;
        }

        #endregion

        #region Remove

        [NotNull]
        public ObservableStringBuilder Remove(int startIndex, int length)
        {
            // Raises Changed even when length is 0 and nothing is removed.
            builder.Remove(startIndex, length);
            OnChanged();

            return this;
        }

        #endregion

        #region Replace

        [NotNull]
        public ObservableStringBuilder Replace([NotNull] string oldValue, [NotNull] string newValue)
        {
            // Raises Changed even when oldValue does not occur and the text is unchanged.
            builder.Replace(oldValue, newValue);
            OnChanged();

            return this;
        }

        [NotNull]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "char",
            Justification = "As designed.")]
        public ObservableStringBuilder Replace(char oldChar, char newChar)
        {
            builder.Replace(oldChar, newChar);
            OnChanged();

            return this;
        }

        [NotNull]
        public ObservableStringBuilder Replace([NotNull] string oldValue, [NotNull] string newValue, int startIndex, int count)
        {
            // Only occurrences lying fully inside startIndex..startIndex+count-1 are replaced. For
            // example, Replace("a", "b", 1, 2) on "aaaa" gives "abba".
            builder.Replace(oldValue, newValue, startIndex, count);
            OnChanged();

            return this;
        }

        [NotNull]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "char",
            Justification = "As designed.")]
        public ObservableStringBuilder Replace(char oldChar, char newChar, int startIndex, int count)
        {
            // Only characters in the given range are replaced. For example, Replace('a', 'b', 0,
            // 2) on "aaaa" gives "bbaa".
            builder.Replace(oldChar, newChar, startIndex, count);
            OnChanged();

            return this;
        }

        #endregion

        #region ToString

        /// <summary>
        /// Toes the string.
        /// </summary>
        /// <param name="startIndex">The start index.</param>
        /// <param name="length">The length.</param>
        /// <returns>Returns the resulting string.</returns>
        [NotNull]
        public string ToString(int startIndex, int length)
        {
            // Returns a substring without changing the text. For example, "hello" with (1, 3)
            // gives "ell".
            return builder.ToString(startIndex, length);
        }

        /// <summary>
        /// Returns a <see cref="T:System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return builder.ToString();
        }

        #endregion

        #region Change event suppression

        /// <summary>
        /// Suppression is not counted: calling this twice and then RestoreChangeEvent once ends
        /// suppression. A repeated call returns early, so it keeps a change already recorded.
        /// </summary>
        public void SuppressChangeEvent()
        {
            if (isChangeEventSuppressed)
                return;

            // Starting each suppression with no pending change means only edits made after this
            // call can trigger the event on restore.
            hasPendingChange        = false;
            isChangeEventSuppressed = true;
        }

        /// <summary>
        /// Calling this when not suppressed does nothing and raises no event.
        /// </summary>
        public void RestoreChangeEvent()
        {
            if (!isChangeEventSuppressed)
                return;

            // The flag must be cleared before calling OnChanged; otherwise OnChanged would only
            // set hasPendingChange again and no event would be raised.
            isChangeEventSuppressed = false;
            // Any number of edits made while suppressed produce exactly one Changed here, and none
            // if nothing was edited.
            if (hasPendingChange)
                OnChanged();

            hasPendingChange = false;
        }

        #endregion

        #region Private helpers

        /// <summary>
        /// Every editing method calls this only after the inner builder has succeeded, so handlers
        /// always see the edited text, and an edit that throws raises nothing.
        /// </summary>
        private void OnChanged()
        {
            if (isChangeEventSuppressed)
            {
                // Only records that something changed; the single deferred event is raised by
                // RestoreChangeEvent.
                hasPendingChange = true;
                return;
            }

            // The sender is this instance and the arguments are always EventArgs.Empty, so
            // handlers must read the text themselves.
            if (changed != null)
                changed(this, EventArgs.Empty);
        }

        private void Dispose(bool isDisposing)
        {
            // A second Dispose returns here, so it is harmless.
            if (isDisposed)
                return;

            // The false path releases nothing and does not mark the instance disposed.
            if (!isDisposing)
                return;

            // Handlers are dropped before Clear so that emptying the text during disposal raises
            // no Changed event.
            changed = null;
            Clear();

            // After this, every member that touches the builder throws NullReferenceException, and
            // the conversion to StringBuilder returns null.
            builder    = null;
            isDisposed = true;
        }

        #endregion

        #endregion
    }
}
