using Android.OS;
using Android.Runtime;
using Android.Views;
using Zalvira.UI;

namespace Zalvira.App.Mobile.Android
{
    public class AndroidBarcodeReader : BarcodeReader
    {
        // Capture National Type scanners require an Enter at the end of a scanned barcode.
        // All other types where an Enter at the end of a scanned barcode is going to cause
        // Issues reading the barcode.  Therefore we'll call EndBarcode.
        public void SendKeyCode(Keycode keyCode, KeyEvent keyEvent)
        {
            // Only letters, digits, dashes and end keys are handled; every other key, including
            // modifiers like Shift, is dropped without touching the buffer.
            switch (keyCode)
            {
                //Capital Letters
                case Keycode.A:
                case Keycode.B:
                case Keycode.C:
                case Keycode.D:
                case Keycode.E:
                case Keycode.F:
                case Keycode.G:
                case Keycode.H:
                case Keycode.I:
                case Keycode.J:
                case Keycode.K:
                case Keycode.L:
                case Keycode.M:
                case Keycode.N:
                case Keycode.O:
                case Keycode.P:
                case Keycode.Q:
                case Keycode.R:
                case Keycode.S:
                case Keycode.T:
                case Keycode.U:
                case Keycode.V:
                case Keycode.W:
                case Keycode.X:
                case Keycode.Y:
                case Keycode.Z:
                    // The character comes from the key event's own Unicode value and is
                    // upper-cased, so a shifted or unshifted letter both buffer as a capital.
                    AppendToBuffer(System.Convert.ToChar(keyEvent.UnicodeChar).ToString().ToUpper());
                    break;

                //Numbers
                case Keycode.Num0:
                case Keycode.Num1:
                case Keycode.Num2:
                case Keycode.Num3:
                case Keycode.Num4:
                case Keycode.Num5:
                case Keycode.Num6:
                case Keycode.Num7:
                case Keycode.Num8:
                case Keycode.Num9:
                case Keycode.Numpad0:
                case Keycode.Numpad1:
                case Keycode.Numpad2:
                case Keycode.Numpad3:
                case Keycode.Numpad4:
                case Keycode.Numpad5:
                case Keycode.Numpad6:
                case Keycode.Numpad7:
                case Keycode.Numpad8:
                case Keycode.Numpad9:
                    // Number maps top-row and numpad digits alike to their digit, so both key rows
                    // produce the same text.
                    AppendToBuffer(keyEvent.Number.ToString());
                    break;

                //Dash
                case Keycode.Minus:
                case Keycode.NumpadSubtract:
                    AppendToBuffer("-");
                    break;

                //End Barcode
                case Keycode.Tab:
                    // The No-Cap Deer scanner types a Tab at the end of the barcode, along
                    // with pressing a key before starting the scan it will add a Tab
                    EndBarcode();
                    break;

                // Enter and numpad Enter both finish the barcode, so a scanner that ends with
                // either is read the same way.
                case Keycode.Enter:
                case Keycode.NumpadEnter:
                    EndBarcode();
                    break;

                // Unlisted keys fall through here and are ignored rather than appended.
                default:
                    break;
            }
        }

        /// <summary>
        /// Text passes to the buffer unchanged: no upper-casing, no filtering, and no
        /// end-of-barcode check.
        /// </summary>
        public void SendCharacters(string characters)
        {
            AppendToBuffer(characters);
        }
    }
}
