using System;
using System.Collections.Generic;
using TalriTia.Net.Annotations;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using CYVEREX.Framework.GamerServices.Resources;

namespace CYVEREX.Framework.GamerServices
{
	/// <summary>
	/// Provides methods for using shell-UI services, such as messagebox and keyboard.
	/// </summary>
	[UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
	public class GuideHelper : IGuideHelper
	{
		/// <summary>
		/// Holds MarketplaceRequest, MessageBoxRequest and KeyboardInputRequest objects in arrival
		/// order. Callers and Update share it, so every access is under syncRoot.
		/// </summary>
		private readonly Queue<object> queue = new Queue<object>();
		private readonly object syncRoot = new object();
		/// <summary>
		/// The request being shown, or null when none is. For a marketplace request it stays set
		/// until Update sees the Guide closed and the queue empty.
		/// </summary>
		private object current;
		private bool isVisible;

		/// <summary>
		/// Tests whether shell-UI services are visible.
		/// </summary>
		public bool IsVisible
		{
			get { return isVisible; }
		}

		/// <summary>
		/// Called only while syncRoot is held. IsVisible reads the field without the lock.
		/// </summary>
		private void SetIsVisible(bool value)
		{
			isVisible = value;
		}


		/// <summary>
		/// Directs the user to the Xbox LIVE Marketplace, or to the Windows Phone Marketplace.
		/// This call will fail if <see cref="IsVisible"/> is <c>true</c>.
		/// For best results, call a guide method only when the game thread is in a constant-speed loop.
		/// </summary>
		public void ShowMarketplace()
		{
			// Requests are queued whatever IsVisible says and shown one by one in order.
			lock (syncRoot)
			{
				queue.Enqueue(new MarketplaceRequest());
			}
		}

		/// <summary>
		/// Starts displaying a message box using default icon, focus button and no callback.
		/// This call will fail if <see cref="IsVisible"/> is <c>true</c>.
		/// For best results, call a guide method only when the game thread is in a constant-speed loop.
		/// </summary>
		/// <param name="title">Title of the message box.</param>
		/// <param name="text">Message displayed in the body of the message box.</param>
		/// <param name="buttons">A collection of text strings displayed on the message box buttons.</param>
		public void ShowMessageBox(string title, string text, IEnumerable<string> buttons)
		{
			ShowMessageBox(title, text, buttons, null, MessageBoxIcon.None, 0, null);
		}

		/// <summary>
		/// Starts an asynchronous request to display a message box. This method returns immediately, and the
		/// message box is presented during the next <see cref="Update"/> call.
		/// This call will fail if <see cref="IsVisible"/> is <c>true</c>.
		/// For best results, call a guide method only when the game thread is in a constant-speed loop.
		/// </summary>
		/// <param name="title">Title of the message box.</param>
		/// <param name="text">Message displayed in the body of the message box.</param>
		/// <param name="buttons">A collection of text strings displayed on the message box buttons.</param>
		/// <param name="callback">A method to call when the message box is dismissed.</param>
		public void ShowMessageBox(string title, string text, IEnumerable<string> buttons, ShowMessageBoxCallback callback)
		{
			ShowMessageBox(title, text, buttons, callback, MessageBoxIcon.None, 0, null);
		}

		/// <summary>
		/// Starts an asynchronous request to display a message box. This method returns immediately, and the
		/// message box is presented during the next <see cref="Update"/> call.
		/// This call will fail if <see cref="IsVisible"/> is <c>true</c>.
		/// For best results, call a guide method only when the game thread is in a constant-speed loop.
		/// </summary>
		/// <param name="title">Title of the message box.</param>
		/// <param name="text">Message displayed in the body of the message box.</param>
		/// <param name="buttons">A collection of text strings displayed on the message box buttons.</param>
		/// <param name="callback">A method to call when the message box is dismissed.</param>
		/// <param name="messageBoxIcon">The message box type, expressed as a value of type MessageBoxIcon.</param>
		public void ShowMessageBox(string title, string text, IEnumerable<string> buttons, ShowMessageBoxCallback callback, MessageBoxIcon messageBoxIcon)
		{
			ShowMessageBox(title, text, buttons, callback, messageBoxIcon, 0, null);
		}

		/// <summary>
		/// Starts an asynchronous request to display a message box. This method returns immediately, and the
		/// message box is presented during the next <see cref="Update"/> call.
		/// This call will fail if <see cref="IsVisible"/> is <c>true</c>.
		/// For best results, call a guide method only when the game thread is in a constant-speed loop.
		/// </summary>
		/// <param name="title">Title of the message box.</param>
		/// <param name="text">Message displayed in the body of the message box.</param>
		/// <param name="buttons">A collection of text strings displayed on the message box buttons.</param>
		/// <param name="callback">A method to call when the message box is dismissed.</param>
		/// <param name="messageBoxIcon">The message box type, expressed as a value of type MessageBoxIcon.</param>
		/// <param name="focusButton">On-screen message-box button that currently has focus.</param>
		public void ShowMessageBox(string title, string text, IEnumerable<string> buttons, ShowMessageBoxCallback callback, MessageBoxIcon messageBoxIcon, int focusButton)
		{
			ShowMessageBox(title, text, buttons, callback, messageBoxIcon, focusButton, null);
		}

		/// <summary>
		/// Starts an asynchronous request to display a message box. This method returns immediately, and the
		/// message box is presented during the next <see cref="Update"/> call.
		/// This call will fail if <see cref="IsVisible"/> is <c>true</c>.
		/// For best results, call a guide method only when the game thread is in a constant-speed loop.
		/// </summary>
		/// <param name="title">Title of the message box.</param>
		/// <param name="text">Message displayed in the body of the message box.</param>
		/// <param name="buttons">A collection of text strings displayed on the message box buttons.</param>
		/// <param name="callback">A method to call when the message box is dismissed.</param>
		/// <param name="messageBoxIcon">The message box type, expressed as a value of type MessageBoxIcon.</param>
		/// <param name="focusButton">On-screen message-box button that currently has focus.</param>
		/// <param name="state">An object to pass to the callback.</param>
		public void ShowMessageBox([NotNull] string title, [NotNull] string text, [NotNull] IEnumerable<string> buttons, [CanBeNull] ShowMessageBoxCallback callback, MessageBoxIcon messageBoxIcon, int focusButton, [CanBeNull] object state)
		{
			// The buttons sequence is stored by reference, so it is enumerated only when Update
			// shows the box.
			MessageBoxRequest toAdd = new MessageBoxRequest
			{
				State = state,
				Callback = callback,
				Title = title,
				Text = text,
				Buttons = buttons,
				MessageBoxIcon = messageBoxIcon,
				FocusButton = focusButton
			};
			lock (syncRoot)
			{
				queue.Enqueue(toAdd);
			}
		}

		/// <summary>
		/// Starts an asynchronous request to display a message box. This method returns immediately, and the
		/// message box is presented during the next <see cref="Update"/> call.
		/// This call will fail if <see cref="IsVisible"/> is <c>true</c>.
		/// For best results, call a guide method only when the game thread is in a constant-speed loop.
		/// </summary>
		/// <param name="callback">A method to call when the message box is dismissed.</param>
		public void ShowTitleUpdateMessageBox([CanBeNull] Action callback)
		{
			// Button 0 is Yes and gets focus. The caller's Action travels as the state and is
			// picked up in OnTitleUpdateMessageBoxClosed.
			ShowMessageBox(
				GamerServicesResources.GameUpdateRequiredMessageBoxTitle,
				GamerServicesResources.GameUpdateRequiredMessageBoxText,
				new[] { GamerServicesResources.Yes, GamerServicesResources.No },
				new ShowMessageBoxCallback(OnTitleUpdateMessageBoxClosed),
				MessageBoxIcon.Alert,
				0,
				callback);
		}

		/// <summary>
		/// Starts an asynchronous request to display the keyboard. This method returns immediately, and the
		/// keyboard is presented during the next <see cref="Update"/> call.
		/// This call will fail if <see cref="IsVisible"/> is <c>true</c>.
		/// For best results, call a guide method only when the game thread is in a constant-speed loop.
		/// </summary>
		/// <param name="title">Keyboard title.</param>
		/// <param name="description">Description of input to the user.</param>
		/// <param name="defaultText">Default input.</param>
		/// <param name="callback">A method to call when the keyboard is dismissed.</param>
		public void ShowKeyboardInput([NotNull] string title, [NotNull] string description, [NotNull] string defaultText, [NotNull] ShowKeyboardInputCallback callback)
		{
			ShowKeyboardInput(title, description, defaultText, callback, null);
		}

		/// <summary>
		/// Starts an asynchronous request to display the keyboard. This method returns immediately, and the
		/// keyboard is presented during the next <see cref="Update"/> call.
		/// This call will fail if <see cref="IsVisible"/> is <c>true</c>.
		/// For best results, call a guide method only when the game thread is in a constant-speed loop.
		/// </summary>
		/// <param name="title">Keyboard title.</param>
		/// <param name="description">Description of input to the user.</param>
		/// <param name="defaultText">Default input.</param>
		/// <param name="callback">A method to call when the keyboard is dismissed.</param>
		/// <param name="state">An object to pass to the callback.</param>
		public void ShowKeyboardInput([NotNull] string title, [NotNull] string description, [NotNull] string defaultText, [NotNull] ShowKeyboardInputCallback callback, [CanBeNull] object state)
		{
			KeyboardInputRequest toAdd = new KeyboardInputRequest
			{
				State = state,
				Callback = callback,
				Title = title,
				DefaultText = defaultText,
				Description = description
			};
			lock (syncRoot)
			{
				queue.Enqueue(toAdd);
			}
		}

		/// <summary>
		/// It ensures that the shell-UI and the game will not get into a deadlock on their access of the graphics device.
		/// </summary>
		/// <remarks>
		/// It must be called in the update tick of the main <see cref="Game"/> class.
		/// </remarks>
		public void Update()
		{
			// A new request starts only while no shell UI is up. This keeps the Guide from being
			// asked to show a second dialog.
			if (Guide.IsVisible)
				return;
			lock (syncRoot)
			{
				// Guide.ShowMarketplace has no completion callback. So a marketplace request is
				// finished on the first Update that finds the Guide hidden and nothing queued.
				if (queue.Count == 0)
				{
					if (current is MarketplaceRequest)
					{
						SetIsVisible(false);
						current = null;
					}
					return;
				}
				// At most one request is started per Update call.
				current = queue.Dequeue();

				{
					MessageBoxRequest messageBoxRequest = current as MessageBoxRequest;
					if (messageBoxRequest != null)
					{
						SetIsVisible(true);
						// The request itself is the async state, so ShowMessageCallback can
						// recover its callback and state from the result.
						Guide.BeginShowMessageBox(PlayerIndex.One, messageBoxRequest.Title, messageBoxRequest.Text, messageBoxRequest.Buttons, messageBoxRequest.FocusButton, messageBoxRequest.MessageBoxIcon, ShowMessageCallback, messageBoxRequest);
						return;
					}
				}

				{
					KeyboardInputRequest keyboardInputRequest = current as KeyboardInputRequest;
					if (keyboardInputRequest != null)
					{
						SetIsVisible(true);
						Guide.BeginShowKeyboardInput(PlayerIndex.One, keyboardInputRequest.Title, keyboardInputRequest.Description, keyboardInputRequest.DefaultText, ShowKeyboardCallback, keyboardInputRequest);
						return;
					}
				}

				MarketplaceRequest marketplaceRequest = current as MarketplaceRequest;
				if (marketplaceRequest == null)
					return;
				SetIsVisible(true);
				// This call gives no completion, so isVisible stays true until the branch above
				// clears it.
				Guide.ShowMarketplace(PlayerIndex.One);
			}
		}

		/// <summary>
		/// Runs when the Guide completes, possibly off the game thread. The lock keeps current and
		/// isVisible consistent with Update. A callback that queues another request re-enters syncRoot
		/// on the same thread, which Monitor locks allow.
		/// </summary>
		private void ShowMessageCallback([NotNull] IAsyncResult result)
		{
			lock (syncRoot)
			{
				MessageBoxRequest messageBoxRequest = (MessageBoxRequest)result.AsyncState;

				// Null when the box is dismissed without pressing a button.
				int? buttonPressed = Guide.EndShowMessageBox(result);

				if (messageBoxRequest.Callback != null)
					messageBoxRequest.Callback(buttonPressed, messageBoxRequest.State);

				// Cleared after the user callback, so IsVisible is still true while that callback
				// runs.
				SetIsVisible(false);
				current = null;
			}

		}

		private void ShowKeyboardCallback([NotNull] IAsyncResult result)
		{
			lock (syncRoot)
			{
				KeyboardInputRequest keyboardInputRequest = (KeyboardInputRequest)result.AsyncState;

				// Null when the keyboard is cancelled.
				string enteredText = Guide.EndShowKeyboardInput(result);

				if (keyboardInputRequest.Callback != null)
					keyboardInputRequest.Callback(enteredText, keyboardInputRequest.State);

				SetIsVisible(false);
				current = null;
			}
		}

		/// <summary>
		/// The state is the Action given to ShowTitleUpdateMessageBox. It runs for every outcome,
		/// before any store page opens.
		/// </summary>
		private void OnTitleUpdateMessageBoxClosed(int? result, [CanBeNull] object state)
		{
			if (state != null)
			{
				Action action = (Action)state;
				action();
			}

			// Only button 0 (Yes) goes on to the store. A null result, from dismissing the box,
			// does not.
			if (result != 0)
				return;

			// In trial mode the Guide's marketplace is queued and opens on a later Update.
			// Otherwise the detail task opens at once.
			if (Guide.IsTrialMode)
			{
				ShowMarketplace();
				return;
			}

			// With no ContentIdentifier set, the task shows the running application's own page.
			MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask
			{
				ContentType = MarketplaceContentType.Applications
			};
			marketplaceDetailTask.Show();
		}

		private sealed class MarketplaceRequest
		{
		}

		/// <summary>
		/// Plain holder that captures every argument at request time for use by Update and the
		/// callback.
		/// </summary>
		private sealed class MessageBoxRequest
		{
			public IEnumerable<string> Buttons;
			public ShowMessageBoxCallback Callback;
			public int FocusButton;
			public MessageBoxIcon MessageBoxIcon;
			public object State;
			public string Text;
			public string Title;
		}

		private sealed class KeyboardInputRequest
		{
			public ShowKeyboardInputCallback Callback;
			public object State;
			public string Title;
			public string DefaultText;
			public string Description;
		}
	}
}
