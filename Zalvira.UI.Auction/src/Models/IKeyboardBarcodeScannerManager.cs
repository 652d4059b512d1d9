/*
 * Holds a string-keyed map of keyboard identification types and can re-read its configuration when
 * asked.
 */
using Zalvira.UI.Scanning;
using System.Collections.Generic;

namespace Zalvira.UI.Auction.Models
{
    public interface IKeyboardBarcodeScannerManager
    {
        void RefreshConfiguration();

        IReadOnlyDictionary<string, KeyboardIdentificationType> KeyboardIdentifications { get; set; }
    }
}
