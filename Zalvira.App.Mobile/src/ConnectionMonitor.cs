/*
 * Polls a supplied connectivity check on a timer and exposes the result through the
 * change-notifying IsConnected and IsRefreshing properties. Start creates the timer once and also
 * refreshes right away. The interval is five minutes while connected and ten seconds otherwise.
 * Overlapping refreshes are resolved by start time, so only the latest one writes its result.
 */
using Zalvira.WCF.Core;
using System;
using System.Threading.Tasks;

namespace Zalvira.App.Mobile
{
	public class ConnectionMonitor : Poco
	{
		private readonly Func<Task<bool>> checkIsConnected;
		private System.Timers.Timer timer;

		private const int refreshIntervalWhenConnected = 5 * 60 * 1000;
		private const int refreshIntervalWhenNotConnected = 10000;

		public ConnectionMonitor(Func<Task<bool>> checkIsConnected) : base(true)
		{
			this.checkIsConnected = checkIsConnected ?? throw new ArgumentNullException(nameof(checkIsConnected));
		}

		#region Properties

		public bool IsConnected { get => IsConnectedValue; 
			// When SetProperty reports a change, the running timer switches to the interval for
			// the new state.
			private set { if (SetProperty(ref IsConnectedValue, value, nameof(IsConnected))) if (timer != null) timer.Interval = SuggestedInterval; }}
		public bool IsRefreshing { get => IsRefreshingValue; private set => SetProperty(ref IsRefreshingValue, value, nameof(IsRefreshing)); }

		#region Properties PRIVATE

		private bool IsConnectedValue;
		private bool IsRefreshingValue;

		private int SuggestedInterval => IsConnected ? refreshIntervalWhenConnected : refreshIntervalWhenNotConnected;

		#endregion
		#endregion

		public void Start()
		{
			if (timer == null) {
				this.timer = new System.Timers.Timer(SuggestedInterval);
				this.timer.Elapsed += (sender, e) => RunRefreshInBackground();
				this.timer.Start();
			} else {
				this.timer.Start();
			}
			RunRefreshInBackground();
		}

		public void Stop()
		{
			timer?.Stop();
		}

		/// <summary>
		/// Fire-and-forget wrapper for timer and Start calls; exceptions from the check are
		/// swallowed here.
		/// </summary>
		private async void RunRefreshInBackground()
		{
			try {
				await RefreshAsync();
			} catch (Exception) {
			}
		}

		private readonly object refreshLock = new object();
		public async Task RefreshAsync()
		{
			DateTime RefreshStart;
			lock (refreshLock)
			{
				RefreshStart = lastRefreshStart = DateTime.UtcNow;
				IsRefreshing = true;
			}
			// Stays false if the check throws, so the finally block records the state as
			// disconnected before the exception propagates.
			bool isConnectedResult = false;
			try
			{
				isConnectedResult = await checkIsConnected();
			}
			finally
			{
				lock (refreshLock)
				{
					// For example, refresh A starts at t1 and refresh B at t2. When A finishes
					// after B has started, lastRefreshStart is t2, which is not t1, so A's result
					// is discarded.
					if (RefreshStart == lastRefreshStart)
					{
						IsConnected = isConnectedResult;
						IsRefreshing = false;
					}
				}
			}
		}
		private DateTime lastRefreshStart;
	}
}
