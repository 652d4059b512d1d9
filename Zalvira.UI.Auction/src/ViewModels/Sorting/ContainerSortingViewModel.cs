namespace Zalvira.UI.Auction.ViewModels.Sorting
{
	using System;
	using System.Windows.Input;
	using Zalvira.UI.Auction.Models;
	using Zalvira.UI.Commands;
	using Zalvira.WCF.Auction;
	using Zalvira.WCF.Auction.Biz;

	/// <summary>
	/// The event arguments for the Container received event
	/// </summary>
	public sealed class ContainerRecievedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="container"></param>
		public ContainerRecievedEventArgs(Container container)
		{
			this.Container = container;
		}

		/// <summary>
		/// The container that was received
		/// </summary>
		public Container Container { get; }
	}

	/// <summary>
	/// The view model for sorting a container
	/// </summary>
	public class ContainerSortingViewModel
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="currentContainer">the container associated with the view model</param>
		public ContainerSortingViewModel(Container currentContainer)
		{
			this.CurrentContainer = currentContainer;
			// The command has no can-execute check, so a container can be marked received more
			// than once.
			this.SendToRetailCommand = new RelayCommand(o =>
			{
				this.RaiseContainerReceived();
			});
		}

		/// <summary>
		/// Event that is rasied when the entire container is received to go to Retail
		/// </summary>
		public event EventHandler<ContainerRecievedEventArgs> ContainerReceived;

		/// <summary>
		/// The current container
		/// </summary>
		public Container CurrentContainer { get; private set; }

		/// <summary>
		/// The command to command to view the details for a container.
		/// </summary>
		public ICommand ViewDetailsCommand { get; }

		/// <summary>
		/// The command to command to send a container to retail
		/// </summary>
		public ICommand SendToRetailCommand { get; }

		/// <summary>
		/// Raises the ContainerReceived event
		/// </summary>
		private void RaiseContainerReceived()
		{
			// The status is set on the shared container object before handlers run, so every
			// subscriber already sees it as received.
			this.CurrentContainer.ContainerStatus = ContainerStatus.Received;
			// With no subscribers the status change still stays on the in-memory container, but
			// nothing else happens.
			this.ContainerReceived?.Invoke(this, new ContainerRecievedEventArgs(this.CurrentContainer));
		}
	}
}
