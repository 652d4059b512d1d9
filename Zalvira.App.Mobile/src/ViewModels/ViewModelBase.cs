/*
 * Base class for the app's view models. Which dependencies it holds depends on the constructor
 * used, and each helper that needs a missing one throws InvalidOperationException. It counts
 * running invocations per named execution region so a region can't be entered again while in use.
 * It blocks a second scan-stop message while one is showing, sends actions to the main thread once
 * the app is initialized, and turns a ProductImage into a loadable URL.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;

using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

using Zalvira.UI;
using Zalvira.UI.ViewModels;

using Zalvira.App.Mobile.Models;

namespace Zalvira.App.Mobile.ViewModels
{
	public abstract class ViewModelBase : ViewModel
	{
		private readonly IPresentationService presentationService;
		private readonly ISettings settings;
		private readonly IAuctionServiceClient serviceClient;

		/// <summary>
		/// Maps a region identifier to the number of invocations in progress. An entry is added on
		/// first use and is never removed, so it simply goes back to 0.
		/// </summary>
		private Dictionary<string, int> executionRegions = new Dictionary<string, int>();

		public ViewModelBase() { }

		public ViewModelBase(IPresentationService presentationService)
		{
			this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
		}

		public ViewModelBase(IPresentationService presentationService, ISettings settings, IAuctionServiceClient serviceClient)
		{
			this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
			this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
			this.serviceClient = serviceClient ?? throw new ArgumentNullException(nameof(serviceClient));
		}

		public virtual string Title { get; }

		public bool IsShowingStopMessage { get; private set; }

		public virtual Task OnAppearingAsync()
		{
			return Task.CompletedTask;
		}

		public virtual Task OnBackButtonPressedAsync()
		{
			return Task.CompletedTask;
		}

		/// <summary>
		/// Invokes the provided action if there are no executions in execution region identified by the executionRegionIdentifier and also increments the execution region.
		/// </summary>
		protected bool TryInvokeActionInExecutionRegionExclusively(string executionRegionIdentifier, Action action)
		{
			// The action runs synchronously, so a count above 0 means a call for the same
			// identifier is further up the stack. For example, if an action for "scan" calls this
			// again with "scan", the inner call returns false.
			if (executionRegions.TryGetValue(executionRegionIdentifier, out int value))
			{
				if (value > 0)
				{
					return false;
				}
			}

			// The counter is disposed even when the action throws, so the count always drops back.
			using (new ExecutionRegionCounter(this, executionRegionIdentifier))
			{
				// A null action still counts as entered and returns true.
				action?.Invoke();
				return true;
			}
		}

		protected async Task<bool> ShowScanBlockingMessageAsync(string title, string message, string accept = null, string cancel = null)
		{
			if (presentationService == null)
			{
				throw new InvalidOperationException($"{nameof(presentationService)} has not been set.");
			}

			// While one message is showing, any further call returns false straight away without
			// showing anything.
			if (IsShowingStopMessage)
			{
				return false;
			}

			try
			{
				IsShowingStopMessage = true;

				// A yes/no alert is used only when both button labels are given. Otherwise a plain
				// alert is shown and the method returns false.
				if (accept != null && cancel != null)
				{
					return await presentationService.ShowAlertYesNoAsync(title, message, accept, cancel);
				}
				else
				{
					await presentationService.ShowAlertAsync(title, message);
				}

			}
			finally
			{
				// The flag is cleared even if the alert throws, so later messages are not blocked.
				IsShowingStopMessage = false;
			}

			return false;
		}

		protected void BeginInvokeOnMainThread(Action action)
		{
			// Before the app is initialized, the action runs synchronously on the calling thread.
			if (App.IsInitialized)
			{
				Device.BeginInvokeOnMainThread(action);
			}
			else
			{
				action.Invoke();
			}
		}

		/// <summary>
		/// Converts a ProductImage into its relative URL that can be loaded by the ImageView
		/// </summary>
		protected string SetTempUriForImageView(ProductImage image)
		{
			if (image == null)
			{
				return null;
			}

			if (settings == null)
			{
				throw new InvalidOperationException($"{nameof(settings)} has not been set.");
			}

			if (serviceClient == null)
			{
				throw new InvalidOperationException($"{nameof(serviceClient)} has not been set.");
			}

			// The token is checked before ImageUrl, so even an image that already has a URL needs
			// an authenticated client.
			if (serviceClient.Neatoken == null)
			{
				throw new InvalidOperationException($"{nameof(serviceClient.Neatoken)} has not been authenticated.");
			}

			if (image.ImageUrl == null)
			{
				// For example, the user name " Bob " and the file x.jpg give AmazonS3Prefix +
				// "bob/x.jpg".
				return settings.AmazonS3Prefix + serviceClient.Neatoken.ClientUserName.ToLower().Trim() + "/" + image.FileName;
			}
			else
			{
				return image.ImageUrl;
			}
		}

		/// <summary>
		/// Adds 1 to the region's count when constructed and takes 1 away on Dispose. It is meant
		/// to be used in a using block.
		/// </summary>
		class ExecutionRegionCounter : IDisposable
		{
			private readonly ViewModelBase viewModel;
			private readonly string regionIdentifier;

			public ExecutionRegionCounter(ViewModelBase viewModel, string regionIdentifier)
			{
				this.viewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
				this.regionIdentifier = regionIdentifier;

				if (!this.viewModel.executionRegions.ContainsKey(regionIdentifier))
				{
					this.viewModel.executionRegions.Add(regionIdentifier, 0);
				}

				this.viewModel.executionRegions[regionIdentifier] += 1;
			}

			public void Dispose()
			{
				viewModel.executionRegions[regionIdentifier] -= 1;
			}
		}
	}
}
