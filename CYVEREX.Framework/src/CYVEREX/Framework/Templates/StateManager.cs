using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.Xna.Framework;
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Bindings;
using CYVEREX.Framework.Commands;
using CYVEREX.Framework.Hierarchy;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Templates
{
	/// <summary>
	/// Represents a state manager, which can be used to add playbacks to <see cref="GameEntity"/> and apply one or many states
	/// to the game entity, which was added to <see cref="StateManager{TState}.Game"/> instance. When state manager does not
	/// define a state and only state change sequences it can be used as a simple playback container.
	/// </summary>
	/// <typeparam name="TState">
	/// The Type of the states to be used by state manager.
	/// </typeparam>
	[UsedImplicitly( ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers )]
	public class StateManager<TState> : Functionality
	{
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "As designed." )]
		public static readonly DependencyProperty<TState> StateProperty;

		private readonly DependencyPropertyValue<TState> stateValue;

		/// <summary>
		/// Playbacks started by the last PlayStatePlaybacks call. They are stopped and cleared
		/// before the next play.
		/// </summary>
		private readonly List<IPlayback> activePlaybacks = new List<IPlayback>();

		/// <summary>
		/// Subset of the active playbacks whose NeedsUpdate is true. Only these are updated each
		/// frame.
		/// </summary>
		private readonly List<IPlayback> updatablePlaybacks = new List<IPlayback>();

		private readonly Dictionary<TState, List<IPlayback>> newStatePlaybacks = new Dictionary<TState, List<IPlayback>>();

		private readonly Dictionary<TState, List<IPlayback>> oldStatePlaybacks = new Dictionary<TState, List<IPlayback>>();

		/// <summary>
		/// Keyed by delegate instance. Registering the same condition twice throws, unlike state
		/// sequences, which append.
		/// </summary>
		private readonly Dictionary<Func<TState, TState, bool>, List<IPlayback>> stateChangePlaybacks = new Dictionary<Func<TState, TState, bool>, List<IPlayback>>();

		private CommandBinding<GameTime> updateCommandBinding;

		private bool isBoundToSource;

		private bool isSubscribedToUpdate;

		/// <summary>
		/// Recorded on every change, even outside the game. A change deferred during an update
		/// replays from this value.
		/// </summary>
		private TState previousState;

		/// <summary>
		/// True until the first play and again after removal from the game. A first play runs only
		/// new-state playbacks not marked PlayedOnStateChangesOnly, with no old-state or transition
		/// playbacks.
		/// </summary>
		private bool isFirstPlay = true;

		private bool isDisposed;

		private bool isUpdating;

		/// <summary>
		/// A state change raised while playbacks are being updated is deferred. Stopping would
		/// otherwise clear updatablePlaybacks while the update loop enumerates it, which makes the
		/// List enumerator throw.
		/// </summary>
		private bool isStateChangePending;

		private bool startPlaybacksImmediately;

		static StateManager()
		{
			// States are compared with the default equality comparer (null-safe, for reference-type
			// states) until OnBoundToSource replaces the comparer with the source property's one.
			StateProperty = DependencyProperty.Register<TState>( "State", typeof ( StateManager<TState> ), new PropertyMetadata<TState>( ( a, b ) => EqualityComparer<TState>.Default.Equals( a, b ) ) );
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StateManager{TState}"/> class.
		/// </summary>
		public StateManager()
		{
			StartPlaybacksImmediately = true;
			stateValue = GetDependencyPropertyValue( StateManager<TState>.StateProperty );
			stateValue.AddValueChangedCallback( OnStateChanged );
		}

		/// <summary>
		/// Gets or sets the state of state manager.
		/// </summary>
		/// <value>
		/// The state of state manager.
		/// </value>
		public TState State
		{
			get
			{
				return stateValue;
			}
			set
			{
				stateValue.Value = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether state manager immediately starts playbacks of current or new states and
		/// transition state playbacks of new and old states when state manager gets a game entity functionality. When set to
		/// <c>false</c>, playbacks of new and old states and transition state playbacks are not started immediately until state
		/// manager is game entity functionality and <see cref="Functionality.AddedToGame"/> is invoked.
		/// </summary>
		/// <value>
		/// <c>true</c> to immediately start playbacks of new and old states and transition state playbacks when state manager
		/// gets a game entity functionality; otherwise, <c>false</c>. Default is <c>true</c>.
		/// </value>
		public bool StartPlaybacksImmediately
		{
			get
			{
				return startPlaybacksImmediately;
			}
			set
			{
				startPlaybacksImmediately = value;
			}
		}

		/// <summary>
		/// Registers the new state sequence of playbacks, which must be sequence in the case you need to ensure playbacks order.
		/// </summary>
		/// <param name="newState">
		/// The state, to which new sequence of playbacks belongs.
		/// </param>
		/// <param name="sequence">
		/// The new state sequence of playbacks.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="newState"/> or <paramref name="sequence"/> is <c>null</c>.
		/// </exception>
		public void RegisterNewStateSequence( [NotNull] TState newState, [NotNull] IEnumerable<IPlayback> sequence )
		{
			this.VerifySequence( sequence );

			if ( !newStatePlaybacks.ContainsKey( newState ) )
			{
				newStatePlaybacks[newState] = new List<IPlayback>();
			}
			// The sequence is enumerated here and again to check NeedsUpdate, so it must yield the
			// same playbacks both times. Repeated registrations for one state append in call
			// order.
			newStatePlaybacks[newState].AddRange( sequence );

			// The update binding must exist before any playback that needs updates is played.
			// Subscribing happens only when playing.
			EnsureUpdateBindingIfNeeded( sequence );
		}

		/// <summary>
		/// Registers new state sequence of playbacks, which must be sequence in the case you need to ensure playbacks order.
		/// </summary>
		/// <param name="newState">
		/// The state, to which new sequence of playbacks belongs.
		/// </param>
		/// <param name="playbacks">
		/// The new state sequence of playbacks.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="newState"/> is <c>null</c>.
		/// </exception>
		/// <exception cref="InvalidOperationException">
		/// <paramref name="playbacks"/> is <c>null</c> or empty.
		/// </exception>
		public void RegisterNewStateSequence( [NotNull] TState newState, [NotNull] params IPlayback[] playbacks )
		{
			// Only this overload rejects an empty set; the enumerable overload accepts an empty
			// sequence.
			if ( playbacks == null || playbacks.Length == 0 )
			{
				throw new InvalidOperationException( "Specified sequence must have at least one playback." );
			}
			RegisterNewStateSequence( newState, playbacks.AsEnumerable() );
		}

		/// <summary>
		/// Registers the old state sequence of playbacks, which must be played when state manager changes to specified state,
		/// which transits into new specified state.
		/// </summary>
		/// <param name="oldState">
		/// The state, from which current sequence of playback is started to be played.
		/// </param>
		/// <param name="sequence">
		/// The old state sequence of playbacks.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// Either <paramref name="oldState"/> or <paramref name="sequence"/> is <c>null</c>.
		/// </exception>
		public void RegisterOldStateSequence( [NotNull] TState oldState, [NotNull] IEnumerable<IPlayback> sequence )
		{
			this.VerifySequence( sequence );

			if ( !oldStatePlaybacks.ContainsKey( oldState ) )
			{
				oldStatePlaybacks[oldState] = new List<IPlayback>();
			}
			oldStatePlaybacks[oldState].AddRange( sequence );

			EnsureUpdateBindingIfNeeded( sequence );
		}

		/// <summary>
		/// Registers the old state sequence of playbacks, which must be played when state manager changes to specified state,
		/// which transits into new specified state.
		/// </summary>
		/// <param name="newState">
		/// The state, from which current sequence of playback is started to be played.
		/// </param>
		/// <param name="playbacks">
		/// The old state sequence of playbacks.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="newState"/> is <c>null</c>.
		/// </exception>
		/// <exception cref="InvalidOperationException">
		/// <paramref name="playbacks"/> is <c>null</c> or empty.
		/// </exception>
		public void RegisterOldStateSequence( [NotNull] TState newState, [NotNull] params IPlayback[] playbacks )
		{
			if ( playbacks == null || playbacks.Length == 0 )
			{
				throw new InvalidOperationException( "Specified sequence must have at least one playback." );
			}
			RegisterOldStateSequence( newState, playbacks.AsEnumerable() );
		}

		public void RegisterStateChangeSequence( [NotNull] Func<TState, TState, bool> condition, [NotNull] IEnumerable<IPlayback> sequence )
		{
			this.VerifySequence( sequence );

			// The sequence is copied. Adding to it after registration has no effect.
			stateChangePlaybacks.Add( condition, new List<IPlayback>( sequence ) );
			EnsureUpdateBindingIfNeeded( sequence );
		}

		public void RegisterStateChangeSequence( [NotNull] Func<TState, TState, bool> condition, [NotNull] params IPlayback[] playbacks )
		{
			if ( playbacks == null || playbacks.Length == 0 )
			{
				throw new InvalidOperationException( "Specified sequence must have at least one playback." );
			}
			RegisterStateChangeSequence( condition, playbacks.AsEnumerable() );
		}

		protected override void OnBoundToSource( DependencyProperty dependencyProperty, IBindingExpression bindingExpression )
		{
			if ( dependencyProperty != StateManager<TState>.StateProperty )
			{
				return;
			}

			// Throws InvalidCastException unless the State binding is a BindingExpression<TState>.
			var expr = (BindingExpression<TState>)bindingExpression;
			var property = expr.SourceProperty;
			// Change detection follows the source property's comparer from now on.
			stateValue.EqualityComparer = property.GetMetadata( expr.Source ).EqualityComparer;
			// Sequences must be registered before State is bound. Binding with none registered
			// throws, after the comparer has already been replaced.
			if ( newStatePlaybacks.Count == 0 && oldStatePlaybacks.Count == 0 && stateChangePlaybacks.Count == 0 )
			{
				throw new InvalidOperationException( "Binding expression is not correctly set or has invalid BindsTwoWay property value, so tes state manager is not going to properly handle state change logic in result." );
			}
			isBoundToSource = true;
		}

		protected override void OnAddedToGame()
		{
			base.OnAddedToGame();
			// With StartPlaybacksImmediately false nothing plays on entry. The first State change
			// in game then plays, still treated as a first play.
			if ( !startPlaybacksImmediately )
			{
				return;
			}
			// Here isFirstPlay is true, so the old state is ignored. Only the current state's
			// playbacks not marked PlayedOnStateChangesOnly run.
			PlayStatePlaybacks( previousState, stateValue );
		}

		protected override void OnRemovedFromGame()
		{
			StopPlaybacks();
			// Re-adding the manager to the game behaves like the first entry again.
			isFirstPlay = true;
		}

		protected override void OnDisposed( bool disposing )
		{
			base.OnDisposed( disposing );
			// Repeated disposal returns here. The finalizer path, with disposing false, leaves the
			// lists untouched.
			if ( isDisposed )
			{
				return;
			}

			if ( !disposing )
			{
				return;
			}

			updateCommandBinding = null;

			activePlaybacks.Clear();
			foreach ( var list in newStatePlaybacks.Values )
			{
				list.Clear();
			}
			newStatePlaybacks.Clear();
			foreach ( var list in oldStatePlaybacks.Values )
			{
				list.Clear();
			}
			oldStatePlaybacks.Clear();
			stateChangePlaybacks.Clear();
			updatablePlaybacks.Clear();
			isDisposed = true;
		}

		private void EnsureUpdateBindingIfNeeded( [NotNull] IEnumerable<IPlayback> playbacks )
		{
			if ( playbacks.Count( p => p.NeedsUpdate ) > 0 )
			{
				EnsureUpdateBinding();
			}
		}

		private void EnsureUpdateBinding()
		{
			if ( updateCommandBinding != null )
			{
				return;
			}
			updateCommandBinding = CreateCommandBinding( GameCommands.UpdateCommand );
		}

		private void OnUpdateExecuted( [NotNull] object sender, [NotNull] ExecutedEventArgs<GameTime> e )
		{
			// While set, OnStateChanged only marks the change as pending.
			isUpdating = true;
			foreach ( var playback in updatablePlaybacks )
			{
				playback.Update( e.Parameter );
			}
			isUpdating = false;

			if ( !isStateChangePending )
			{
				return;
			}
			// Cleared before replaying, so each pending change is replayed once.
			isStateChangePending = false;

			// Several changes during one update collapse into one transition. For A to B to C,
			// previousState is B and State is C, so only the B to C playbacks run.
			OnStateChanged( previousState, stateValue );
		}

		private void OnStateChanged( [CanBeNull] TState oldState, [CanBeNull] TState newState )
		{
			previousState = oldState;

			if ( !IsInGame )
			{
				return;
			}

			if ( isUpdating )
			{
				isStateChangePending = true;
				return;
			}

			// Fallbacks of the old playbacks are written before the new values. In the reverse
			// order, a fallback could overwrite a freshly played value.
			StopPlaybacks();

			PlayStatePlaybacks( oldState, newState );
		}

		private void PlayStatePlaybacks( TState oldState, TState newState )
		{
			// A null state skips the lookup, which would otherwise throw on a null key.
			if ( newState != null && newStatePlaybacks.ContainsKey( newState ) )
			{
				// Playbacks are added and played in the order new-state, old-state, then
				// transition. When they set the same property, the later one wins.
				activePlaybacks.AddRange( isFirstPlay ? newStatePlaybacks[newState].Where( p => !p.PlayedOnStateChangesOnly ) : newStatePlaybacks[newState] );
			}

			if ( !isFirstPlay )
			{
				if ( oldState != null && oldStatePlaybacks.ContainsKey( oldState ) )
				{
					activePlaybacks.AddRange( oldStatePlaybacks[oldState] );
				}
				// Transition conditions are evaluated only when both states are non-null.
				if ( oldState != null && newState != null )
				{
					foreach ( var pair in stateChangePlaybacks )
					{
						if ( !pair.Key( oldState, newState ) )
						{
							continue;
						}
						activePlaybacks.AddRange( pair.Value );
					}
				}
			}

			foreach ( var playback in activePlaybacks )
			{
				if ( !playback.NeedsUpdate )
				{
					continue;
				}
				updatablePlaybacks.Add( playback );
			}

			// The binding exists only if some playback reported NeedsUpdate when it was
			// registered. NeedsUpdate must not change from false to true between registration and
			// play.
			if ( updatablePlaybacks.Count > 0 && !isSubscribedToUpdate )
			{
				SubscribeToUpdate();
			}
			else if ( updatablePlaybacks.Count == 0 && isSubscribedToUpdate )
			{
				UnsubscribeFromUpdate();
			}

			foreach ( var playback in activePlaybacks )
			{
				playback.Play();
			}

			isFirstPlay = false;
		}

		/// <summary>
		/// The update subscription is kept. The next PlayStatePlaybacks subscribes or unsubscribes
		/// as needed.
		/// </summary>
		private void StopPlaybacks()
		{
			foreach ( var playback in activePlaybacks )
			{
				playback.Stop();
			}

			activePlaybacks.Clear();
			updatablePlaybacks.Clear();
		}

		private void UnsubscribeFromUpdate()
		{
			updateCommandBinding.Executed -= OnUpdateExecuted;
			isSubscribedToUpdate = false;
		}

		private void SubscribeToUpdate()
		{
			updateCommandBinding.Executed += OnUpdateExecuted;
			isSubscribedToUpdate = true;
		}

		private void VerifySequence( [NotNull] IEnumerable<IPlayback> sequence )
		{
		}
	}
}
