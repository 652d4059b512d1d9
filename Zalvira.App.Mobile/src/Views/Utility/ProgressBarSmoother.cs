using Xamarin.Forms;

namespace Zalvira.App.Mobile.Views.Utility
{
    /// <summary>
    /// Attached property: setting AnimatedProgress on a ProgressBar moves its bar there smoothly
    /// instead of jumping.
    /// </summary>
    public static class ProgressBarSmoother
    {
        public static readonly BindableProperty AnimatedProgressProperty =
            BindableProperty.CreateAttached("AnimatedProgress", typeof(double), typeof(ProgressBarSmoother), 0.0,
                propertyChanged: (bindable, oldValue, newValue) => ((ProgressBar)bindable).ProgressTo((double)newValue, 250, Easing.Linear));

        public static double GetAnimatedProgress(BindableObject view)
        {
            return (double)view.GetValue(AnimatedProgressProperty);
        }

        public static void SetAnimatedProgress(BindableObject view, double value)
        {
            view.SetValue(AnimatedProgressProperty, value);
        }
    }
}
