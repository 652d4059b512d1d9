// Stands in for Xamarin.Essentials Vibration, HapticFeedback, Clipboard and Browser (what the phone
// does that a person notices): each is printed as one line on standard output, e.g. "[vibrate] 300 ms".
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum HapticFeedbackType
    {
        Click,
        LongPress
    }

    public static class HapticFeedback
    {
        public static void Perform(HapticFeedbackType type = HapticFeedbackType.Click) => Console.Out.WriteLine($"[haptic] {type}");
    }

    public static class Vibration
    {
        public static void Vibrate(double duration) => Console.Out.WriteLine($"[vibrate] {duration} ms");
    }

    public static class Clipboard
    {
        public static Task SetTextAsync(string text)
        {
            Console.Out.WriteLine($"[clipboard] {text}");
            return Task.CompletedTask;
        }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            Console.Out.WriteLine($"[browser] {uri}");
            return Task.CompletedTask;
        }
    }
}
