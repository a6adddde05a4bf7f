using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Xna.Framework;
using TalriTia.Net.Annotations;
using TalriTia.Net.Diagnostics;
using CYVEREX.Framework.Bindings;
using CYVEREX.Framework.Hierarchy;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Templates
{
	/// <summary>
	/// Represents a playback, which sets property value to the property of dependency object based on current property value of template by the time playback is played.
	/// </summary>
	/// <typeparam name="TPropertyValue">
	/// The type of the property value.
	/// </typeparam>
	public class PropertyValuePlayback<TPropertyValue> : IPlayback
	{
		/// <summary>
		/// Value object of the target property, looked up once in the constructor. Play and Stop
		/// write through it instead of looking the property up again.
		/// </summary>
		private readonly DependencyObject owner;

		private readonly Func<TPropertyValue> fallbackValueFunc;

		private readonly DependencyProperty<TPropertyValue> dependencyProperty;

		private readonly DependencyPropertyValue<TPropertyValue> propertyValue;

		private readonly Func<TPropertyValue> valueFunc;

		private bool playedOnStateChangesOnly;

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyValuePlayback{TPropertyValue}"/> class with the specified
		/// dependency object, dependency property and funcs, which provide property values, of the dependency object.
		/// </summary>
		/// <param name="dependencyObject">
		/// The reference to the dependency object of the property value playback being created.
		/// </param>
		/// <param name="property">
		/// The dependency property of the dependency object to set value to.
		/// </param>
		/// <param name="value">
		/// The function, which provides a property value, to be set when playback plays.
		/// </param>
		/// <param name="fallbackValue">
		/// The function, which provides a property value, to be set where the playback is stopped by state manager, in the case
		/// it was played and IsInGame property of the state manager changed to <c>false</c> or new state was applied to the
		/// state manager, or nothing had been played after state was applied to the state manager.
		/// </param>
		public PropertyValuePlayback([NotNull] DependencyObject dependencyObject, [NotNull] DependencyProperty<TPropertyValue> property, [NotNull] Func<TPropertyValue> value, [NotNull] Func<TPropertyValue> fallbackValue)
		{
			owner = dependencyObject;
			dependencyProperty = property;
			valueFunc = value;
			fallbackValueFunc = fallbackValue;

			// Every later Play and Stop writes to this cached value object of the owner.
			propertyValue = owner.GetDependencyPropertyValue(dependencyProperty);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyValuePlayback{TPropertyValue}"/> class with the specified
		/// dependency object, dependency property and property values of the dependency object.
		/// </summary>
		/// <param name="dependencyObject">
		/// The reference to the dependency object of the property value playback being created.
		/// </param>
		/// <param name="property">
		/// The dependency property of the dependency object to set value to.
		/// </param>
		/// <param name="value">
		/// The property value to be set when playback plays.
		/// </param>
		/// <param name="fallbackValue">
		/// The property value to be set where the playback is stopped by state manager, in the case it was played and IsInGame
		/// property of the state manager changed to <c>false</c> or new state was applied to the state manager, or nothing had
		/// been played after state was applied to the state manager.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// Either <paramref name="dependencyObject"/> or <paramref name="property"/> is <c>null</c>.
		/// </exception>
		public PropertyValuePlayback([NotNull] DependencyObject dependencyObject, [NotNull] DependencyProperty<TPropertyValue> property, TPropertyValue value, TPropertyValue fallbackValue)
		{
			Validate.ArgumentNotNull(dependencyObject, nameof(dependencyObject));
			Validate.ArgumentNotNull(property, nameof(property));

			owner = dependencyObject;
			dependencyProperty = property;
			// These closures return the values captured here, so every Play and every Stop writes
			// the same value.
			valueFunc = () => value;
			fallbackValueFunc = () => fallbackValue;

			propertyValue = owner.GetDependencyPropertyValue(dependencyProperty);
		}

		/// <summary>
		/// Gets a value indicating whether playback needs update. Typically, returns <c>true</c> for playbacks, which need to be
		/// updated every frame, e.g. animation playbacks.
		/// </summary>
		/// <value>
		/// <c>true</c> if playback must be updated every frame; otherwise <c>false</c>.
		/// </value>
		public bool NeedsUpdate
		{
			get
			{
				// Always false, so the state manager never adds this playback to its update list
				// and Update is never called.
				return false;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether playback must be played on state changes only. If <b>true</b>, playback will
		/// be played right when its state manager changes to corresponding play state. If it is <b>false</b>, playback will be
		/// not played right at the state change moment, but only when state manager becomes a game entity's functionality and
		/// needs to be played again or playback is a sub-playback of some container playback and needs to be played again.
		/// </summary>
		/// <value>
		/// <c>true</c> if playback must be played on state changes only; otherwise <c>false</c>.
		/// </value>
		public bool PlayedOnStateChangesOnly
		{
			get
			{
				return playedOnStateChangesOnly;
			}
			set
			{
				playedOnStateChangesOnly = value;
			}
		}

		/// <summary>
		/// Plays the playback. This method must provide all the playback logic.
		/// </summary>
		public void Play()
		{
			// The value func is called on each Play, not once in the constructor. A func-based
			// playback therefore picks up whatever its source holds at play time.
			propertyValue.Value = valueFunc();
		}

		/// <summary>
		/// Stops the playback. This method must provide stop logic and any other required clean-up logic.
		/// </summary>
		public void Stop()
		{
			// The state manager can stop a playback after the property value has been disposed.
			// Then there is nothing to restore, and the fallback func is not called at all.
			if ( propertyValue.IsDisposed )
			{
				return;
			}

			propertyValue.Value = fallbackValueFunc();
		}

		/// <summary>
		/// The update procedure called every frame if <see cref="NeedsUpdate"/> returns <c>true</c>.
		/// </summary>
		/// <param name="gameTime">
		/// The <see cref="GameTime"/> instance.
		/// </param>
		public void Update(GameTime gameTime)
		{
		}
	}
}
