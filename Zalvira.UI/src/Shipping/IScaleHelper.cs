using System;
using System.Threading.Tasks;

namespace Zalvira.UI.Shipping
{
    /// <summary>
    /// Reads a scale or Cubiscan. A reading is (weight, height, width, length); a value of zero or
    /// less means the device did not measure it.
    /// </summary>
    public interface IScaleHelper
    {
        Task<Tuple<decimal, decimal, decimal, decimal>> ReadWeightAsync();

        bool IsCubiscan();

        /// <summary>
        /// Receives each reading while a Cubiscan runs between Start and Stop.
        /// </summary>
        Action<Tuple<decimal, decimal, decimal, decimal>> DataChangedFunc { get; set; }

        void Start();

        void Stop();
    }
}
