using System;
using Xamarin.Forms;

namespace Zalvira.App.Mobile.Views
{
    /// <summary>
    /// Extends the capabilities of a content page.
    /// </summary>
    public class ContentPageEx : ContentPage
    {
        #region Public events

        /// <summary>
        /// Occurs when the back button is pressed.
        /// </summary>
        public event EventHandler Dismissed;

        #endregion Public events

        #region Public methods

        /// <summary>
        /// Raises the dismissed event.
        /// </summary>
        protected void RaiseDismissed()
        {
            // With no subscribers this does nothing. The page itself is passed as the sender.
            Dismissed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handles the back button pressed event.
        /// </summary>
        /// <returns>True to perform back navigation; otherwise, false.</returns>
        protected override bool OnBackButtonPressed()
        {
            // Dismissed fires on every back press, whether or not the base call then allows
            // navigation.
            RaiseDismissed();

            return base.OnBackButtonPressed();
        }

        #endregion Public methods
    }
}
