/*
 * Shows a control as a modal layer and hides it again: ShowModal marks it shown and visible,
 * stores a one-shot callback and raises Show, while Close undoes that, raises Closed and then runs
 * the callback. When added to the game it registers with the root Form found by FindRootForm,
 * which follows those two events to move input, and it unregisters on removal.
 */
using System;
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Extensions;
using CYVEREX.Framework.Input.Gestures;

namespace CYVEREX.Framework.UI.Controls
{
	public class Dialog : Control
	{
		private bool myShowModalState;
		private Action myActionOnResult;
		private Form myRootForm;
		private EventHandler myShowImpl;
		private EventHandler myCloseImpl;

		public Dialog()
		{
			// The input command starts at the listener's own binding; while shown, the dialog is the
			// listener and, having no handler, passes each gesture on to the controls inside it.
			CreateCommandBinding<InputGesture>(UICommands.InputCommand);
		}
		
		public event EventHandler Show
		{
			add { myShowImpl += value; }
			remove { myShowImpl -= value; }
		}

		public event EventHandler Closed
		{
			add { myCloseImpl += value; }
			remove { myCloseImpl -= value; }
		}

		public bool IsShown
		{
			get { return myShowModalState; }
		}

		/// <summary>
		/// Returns at once when not shown, so a second Close neither raises Closed again nor reruns
		/// the callback.
		/// </summary>
		public void Close()
		{
			if (!myShowModalState)
			{
				return;
			}

			myShowModalState = false;
			Visibility = false;

			if (myCloseImpl != null)
			{
				myCloseImpl(this, EventArgs.Empty);
			}

			if (myActionOnResult != null)
			{
				// The field is cleared before the call so that a Close or ShowModal made inside
				// the callback cannot run it twice or lose a newly stored one.
				Action actionOnResult = myActionOnResult;
				myActionOnResult = null;
				actionOnResult();
			}
		}

		/// <summary>
		/// Calling this on a dialog that is already shown replaces the pending callback without
		/// running it and raises Show again.
		/// </summary>
		public void ShowModal([CanBeNull] Action actionOnShow, [CanBeNull] Action actionOnHide)
		{
			myShowModalState = true;
			Visibility = true;
			myActionOnResult = actionOnHide;

			if (actionOnShow != null)
			{
				actionOnShow();
			}

			if (myShowImpl != null)
			{
				myShowImpl(this, new EventArgs());
			}
		}

		protected override void OnAddedToGame()
		{
			base.OnAddedToGame();
			myRootForm = FindRootForm(this);
			myRootForm.IfNotNull(x => x.AddDialog(this));
		}

		protected override void OnRemovedFromGame()
		{
			myRootForm.IfNotNull(x => x.RemoveDialog(this));
			base.OnRemovedFromGame();
		}

		protected override void OnDisposed(bool disposing)
		{
			base.OnDisposed(disposing);

			if (disposing)
			{
				myActionOnResult = null;
				myShowImpl = null;
				myRootForm = null;
				myShowModalState = false;
			}
		}
	}
}
