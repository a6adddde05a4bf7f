/*
 * Hosts Dialogs and routes a player's input to whichever one is on top. Dialogs register through
 * AddDialog, and the form follows their Show and Closed events with a stack: on Show the current
 * input listener (the top dialog, or the form itself when none is shown) is swapped for the new
 * dialog, and on Closed the top is popped and the next dialog, or the form, becomes the listener
 * again. Its own input binding stops routing while disabled and marks gestures handled while
 * visible. Mapping collections passed to AddMappings are merged into the form's
 * InputCommandMappingCollection and followed through their change events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Collections;
using CYVEREX.Framework.Commands;
using CYVEREX.Framework.Input;
using CYVEREX.Framework.Input.Gestures;

namespace CYVEREX.Framework.UI.Controls
{
	public class Form : Control, IInputRoot
	{
		private readonly List<Dialog> myAddedDialogs;
		private readonly Stack<Dialog> myActiveDialogs;
		
		public Form()
		{
			myAddedDialogs = new List<Dialog>();
			myActiveDialogs = new Stack<Dialog>();
			Visibility = true;

			var bindingExecute = CreateCommandBinding<InputGesture>(UICommands.InputCommand);
			bindingExecute.PreviewExecuted += OnInputPreview;
			bindingExecute.Executed += OnInputExecuted;
		}

		/// <summary>
		/// Adds the items already in the collection first, then follows its later changes;
		/// RemoveMappings takes out the current items and stops following.
		/// </summary>
		public void AddMappings(InputCommandMappingCollection mappings)
		{
			OnInputCommandMappingCollectionChanged(mappings);
			mappings.CollectionChanged += OnInputCommandMappingCollectionChanged;
		}

		public void RemoveMappings(InputCommandMappingCollection mappings)
		{
			OnInputCommandMappingCollectionChangedReverse(mappings);
			mappings.CollectionChanged -= OnInputCommandMappingCollectionChanged;
		}

		internal void AddDialog(Dialog dialog)
		{
			myAddedDialogs.Add(dialog);
			dialog.Show += OnDialogShow;
			dialog.Closed += OnDialogClosed;
		}

		internal void RemoveDialog(Dialog dialog)
		{
			myAddedDialogs.Remove(dialog);
			dialog.Show -= OnDialogShow;
			dialog.Closed -= OnDialogClosed;
		}

		protected override void OnAddedToGame()
		{
			base.OnAddedToGame();

			if (InputManager == null)
			{
				return;
			}

			// Dialogs shown before the form joined the game are pushed in registration order, so
			// the last one registered ends on top.
			var showingDialogs = myAddedDialogs.Where(x => x.IsShown).ToList();

			foreach (var showingDialog in showingDialogs)
			{
				myActiveDialogs.Push(showingDialog);
			}

			if (myActiveDialogs.Count > 0)
			{
				// The form's own listener is moved to the top one, which stays on the stack.
				InputManager.RemoveInputListener(PlayerIndex, this, this);
				InputManager.AddInputListener(PlayerIndex, this, myActiveDialogs.Peek());
			}
		}

		protected override void OnRemovedFromGame()
		{
			if (InputManager != null)
			{
				RemoveCurrentInputListener();
				InputManager.RemoveInputConfiguration(PlayerIndex, this);
			}

			myActiveDialogs.Clear();
			myAddedDialogs.Clear();
			
			base.OnRemovedFromGame();
		}
		
		protected override void OnDisposed(bool disposing)
		{
			base.OnDisposed(disposing);

			if (disposing)
			{
				myAddedDialogs.Clear();
				myActiveDialogs.Clear();
			}
		}

		private void OnInputPreview(object sender, PreviewExecutedEventArgs<InputGesture> e)
		{
			if (!EnabledValue.Value)
			{
				e.ContinueRouting = false;
			}
		}

		private void OnInputExecuted(object sender, ExecutedEventArgs<InputGesture> e)
		{
			// A visible form marks every gesture it executes as handled, whether or not a control
			// inside used it.
			if (Visibility)
			{
				e.Handled = true;
			}
		}

		private void OnInputCommandMappingCollectionChanged(object sender, NotifyCollectionChangedEventArgs<IInputCommandMapping> e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					OnInputCommandMappingCollectionChanged(e.NewItems);
					break;

				case NotifyCollectionChangedAction.Remove:
					OnInputCommandMappingCollectionChangedReverse(e.OldItems);
					break;

				// Old items are removed before new ones are added; any other action is ignored.
				case NotifyCollectionChangedAction.Replace:
					OnInputCommandMappingCollectionChangedReverse(e.OldItems);
					OnInputCommandMappingCollectionChanged(e.NewItems);
					break;
			}
		}

		private void OnInputCommandMappingCollectionChanged(IList<IInputCommandMapping> items)
		{
			var itemsCount = items.Count;

			for (var i = 0; i < itemsCount; i++)
			{
				var item = items[i];
				InputCommandMappingCollection.AddOrIncrement(item);
			}
		}

		private void OnInputCommandMappingCollectionChangedReverse(IList<IInputCommandMapping> items)
		{
			var itemsCount = items.Count;

			for (var i = 0; i < itemsCount; i++)
			{
				var item = items[i];
				InputCommandMappingCollection.RemoveOrDecrement(item);
			}
		}

		/// <summary>
		/// Pops the top entry whichever dialog sent the event, so dialogs are expected to close in
		/// the reverse order of showing; with an empty stack Pop throws.
		/// </summary>
		private void OnDialogClosed(object sender, EventArgs e)
		{
			RemoveCurrentInputListener();
			myActiveDialogs.Pop();
			
			if (myActiveDialogs.Count > 0)
			{
				var activeDialog = myActiveDialogs.Peek();
				InputManager.AddInputListener(PlayerIndex, this, activeDialog);
			}
			else
			{
				InputManager.AddInputListener(PlayerIndex, this, this);
			}
		}

		/// <summary>
		/// The current listener must be removed before the push, since RemoveCurrentInputListener
		/// reads the stack top to know which listener to remove.
		/// </summary>
		private void OnDialogShow(object sender, EventArgs e)
		{
			var activeDialog = (Dialog) sender;
			RemoveCurrentInputListener();
			InputManager.AddInputListener(PlayerIndex, this, activeDialog);
			myActiveDialogs.Push(activeDialog);
		}

		/// <summary>
		/// Removes whichever listener is active: the top dialog, or the form itself when no dialog
		/// is shown.
		/// </summary>
		private void RemoveCurrentInputListener()
		{
			if (myActiveDialogs.Count > 0)
			{
				var currentDialog = myActiveDialogs.Peek();
				InputManager.RemoveInputListener(PlayerIndex, this, currentDialog);
			}
			else
			{
				InputManager.RemoveInputListener(PlayerIndex, this, this);
			}
		}
	}
}
