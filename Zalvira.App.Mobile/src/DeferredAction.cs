using System;
using System.Threading;
using System.Threading.Tasks;

namespace Zalvira.App.Mobile
{
	/// <summary>
	/// Runs an action once no further request has come for the given delay; each request restarts
	/// the wait, so a burst of requests runs the action once.
	/// </summary>
	public class DeferredAction
	{
		private readonly Func<Task> action;
		private readonly TimeSpan delay;
		private CancellationTokenSource pendingCts;

		public DeferredAction(Func<Task> action, TimeSpan delay)
		{
			this.action = action ?? throw new ArgumentNullException(nameof(action));
			this.delay = delay;
		}

		public void Request()
		{
			var cts = new CancellationTokenSource();
			Interlocked.Exchange(ref pendingCts, cts)?.Cancel();
			RunAfterDelay(cts.Token);
		}

		/// <summary>
		/// async void like a timer callback: the action's exceptions are logged, never thrown.
		/// </summary>
		private async void RunAfterDelay(CancellationToken token)
		{
			try
			{
				await Task.Delay(delay, token);
				await action();
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}
		}
	}
}
