/*
 * Distinguishes input from a regular keyboard from input from a barcode scanner.
 */
namespace Zalvira.UI.Scanning
{
    public enum KeyboardIdentificationType
    {
        RegularKeyboard,
        BarcodeScanner
    }
}
