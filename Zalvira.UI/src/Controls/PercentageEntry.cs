/*
 * Text entry for a percentage held as a fraction in Value: the user types a number of percent,
 * HandleUserInput divides it by 100 after capping it at _MaxDisount, and setting Value rewrites
 * Text in percent format.
 */
using System;
using Xamarin.Forms;

namespace Zalvira.UI.Controls
{
    public class PercentageEntry : Entry
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
            nameof(Value),
            typeof(decimal),
            typeof(PercentageEntry),
            decimal.Zero);

        private decimal _MaxDisount = 70m;

        public PercentageEntry()
        {
        }

        public decimal Value
        {
            get => (decimal)GetValue(ValueProperty);
            set
            {
                SetValue(ValueProperty, value);
                UpdateDisplayText();
            }
        }

        public void UpdateDisplayText()
        {
            this.Text = Value.ToString("P");
        }

        public void HandleUserInput(object sender, EventArgs e)
        {
            decimal inputValue;

            if (decimal.TryParse(Text.Trim('%').Trim(), out inputValue))
            {
                // Input "85 %" trims to 85, which is above 70, so Value becomes 0.70 and Text
                // shows it in "P" format; text that does not parse is cleared and Value stays as
                // it was.
                if (inputValue > _MaxDisount)
                {
                    Value = _MaxDisount / 100;
                }
                else
                {
                    Value = inputValue / 100;
                }
            }
            else
            {
                Text = string.Empty;
            }
        }
    }
}
