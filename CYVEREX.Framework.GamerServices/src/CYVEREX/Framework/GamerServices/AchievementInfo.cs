using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Bindings;
using CYVEREX.Framework.Serialization;

namespace CYVEREX.Framework.GamerServices
{
    /// <summary>
    /// Xbox Live achievement details.
    /// </summary>
    [UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.Default | ImplicitUseTargetFlags.WithMembers)]
    public sealed class AchievementInfo : DependencyObject, ISerializable
    {
        /// <summary>
        /// Identifies the <see cref="EarnedDateTime"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty<DateTime> EarnedDateTimeProperty =
            DependencyProperty.Register<DateTime>(
                "EarnedDateTime", typeof(AchievementInfo), () => DateTime.MinValue);

        /// <summary>
        /// Identifies the <see cref="IsEarned"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty<bool> IsEarnedProperty =
            DependencyProperty.Register<bool>("IsEarned", typeof(AchievementInfo), () => false);

        /// <summary>
        /// The backing store for the <see cref="EarnedDateTime"/> dependency property.
        /// </summary>
        private readonly DependencyPropertyValue<DateTime> _earnedDateTime;

        /// <summary>
        /// The backing store for the <see cref="IsEarned"/> dependency property.
        /// </summary>
        private readonly DependencyPropertyValue<bool> _isEarned;

        /// <summary>
        /// The backing store for the <see cref="IsEarnedChanged"/> event.
        /// </summary>
        private EventHandler _isEarnedChanged;

        /// <summary>
        /// The backing store for the <see cref="Key"/> property.
        /// </summary>
        private string _key;

        /// <summary>
        /// Initializes a new instance of the <see cref="AchievementInfo"/> class.
        /// </summary>
        public AchievementInfo()
        {
            this._isEarned = this.GetDependencyPropertyValue<bool>(IsEarnedProperty);
            this._earnedDateTime = this.GetDependencyPropertyValue<DateTime>(EarnedDateTimeProperty);
            this._isEarned.AddValueChangedCallback(this.OnIsEarnedValueChanged);
        }

        /// <summary>
        /// Occurs when the <see cref="IsEarned"/> property value has changed.
        /// </summary>
        public event EventHandler IsEarnedChanged
        {
            add
            {
                EventHandler newValue = this._isEarnedChanged;
                EventHandler oldValue;
                do
                {
                    oldValue = newValue;
                    EventHandler combinedValue = (EventHandler)Delegate.Combine(oldValue, value);
                    newValue = Interlocked.CompareExchange(ref this._isEarnedChanged, combinedValue, oldValue);
                }
                while (newValue != oldValue);
            }

            remove
            {
                EventHandler newValue = this._isEarnedChanged;
                EventHandler oldValue;
                do
                {
                    oldValue = newValue;
                    EventHandler combinedValue = (EventHandler)Delegate.Remove(oldValue, value);
                    newValue = Interlocked.CompareExchange(ref this._isEarnedChanged, combinedValue, oldValue);
                }
                while (newValue != oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="DateTime"/> when the achievement was unlocked.
        /// </summary>
        public DateTime EarnedDateTime
        {
            get { return this._earnedDateTime.Value; }

            set { this._earnedDateTime.Value = value; }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the achievement was unlocked.
        /// </summary>
        public bool IsEarned
        {
            get { return this._isEarned.Value; }

            set { this._isEarned.Value = value; }
        }

        /// <summary>
        /// Gets or sets the achievement key.
        /// </summary>
        public string Key
        {
            get { return this._key; }

            set { this._key = value; }
        }

        /// <summary>
        /// Returns a string that represents the current instance.
        /// </summary>
        /// <returns>A string that represents the current instance.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, global::ResourceStrings.LoadString(2138777878), this.Key, this.IsEarned);
        }

        /// <summary>
        /// Called when the <see cref="DependencyObject"/> has been disposed.
        /// </summary>
        /// <param name="disposing">
        /// <see langword="true"/> if the managed resources must be disposed; otherwise, <see langword="false"/>.
        /// </param>
        protected override void OnDisposed(bool disposing)
        {
            this.ClearIsEarnedChanged();

            base.OnDisposed(disposing);
        }

        /// <summary>
        /// Called when the <see cref="DependencyObject"/> has been released.
        /// </summary>
        protected override void OnReleased()
        {
            this.ClearIsEarnedChanged();

            base.OnReleased();
        }

        /// <summary>
        /// Raises the <see cref="IsEarnedChanged"/> event when the <see cref="IsEarned"/> value has changed.
        /// </summary>
        private void OnIsEarnedValueChanged(bool oldValue, bool newValue)
        {
            if (this._isEarnedChanged != null)
            {
                this._isEarnedChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears the <see cref="IsEarnedChanged"/> event handlers.
        /// </summary>
        private void ClearIsEarnedChanged()
        {
            this._isEarnedChanged = null;
        }

        /// <summary>
        /// Serializes the state of the object into the specified binary writer.
        /// </summary>
        /// <param name="binaryWriter"><see cref="BinaryWriter"/> receiving the serialized data.</param>
        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        public void Serialize([NotNull]BinaryWriter binaryWriter)
        {
            WriteDateTime(this.EarnedDateTime, binaryWriter);
            
            binaryWriter.Write(this.IsEarned);
            
            binaryWriter.Write(this.Key);
        }

        /// <summary>
        /// Deserializes the specified binary reader data back into the specified object.
        /// </summary>
        /// <param name="binaryReader"><see cref="BinaryReader"/> containing the serialized data.</param>
        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        public void Deserialize([NotNull]BinaryReader binaryReader)
        {
            this.EarnedDateTime = ReadDateTime(binaryReader);
            
            this.IsEarned = binaryReader.ReadBoolean();
            
            this.Key = binaryReader.ReadString();
        }

        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        private static void WriteDateTime(DateTime dateTime, BinaryWriter binaryWriter)
        {
            DateTimeSerializer.Serialize(dateTime, binaryWriter);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        private static DateTime ReadDateTime(BinaryReader binaryReader)
        {
            return DateTimeSerializer.Deserialize(binaryReader);
        }
    }
}
