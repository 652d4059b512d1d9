using System;
using System.Threading.Tasks;
using Zalvira.UI.Shipping;

namespace Zalvira.App.Mobile.Models.Auction
{
	/// <summary>
	/// The phone has no scale: every reading is zeros, which means nothing was measured.
	/// </summary>
	public class DeviceScaleHelper : IScaleHelper
	{
		public Action<Tuple<decimal, decimal, decimal, decimal>> DataChangedFunc { get; set; }

		public Task<Tuple<decimal, decimal, decimal, decimal>> ReadWeightAsync() => Task.FromResult(Tuple.Create(0m, 0m, 0m, 0m));

		public bool IsCubiscan() => false;

		public void Start() { }

		public void Stop() { }
	}
}
