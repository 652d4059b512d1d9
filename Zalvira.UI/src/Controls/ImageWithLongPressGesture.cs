/*
 * Image control that turns tap and long-tap events into calls on bindable commands. Four bindable
 * properties hold a command and a parameter for each gesture. HandleTap and HandleLongTap have the
 * (sender, EventArgs) shape of event handlers, and each call runs the matching command with its
 * parameter.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Zalvira.UI.Controls
{
    public class ImageWithLongPressGesture : Image
    {
        /// <summary>
        /// None of the four properties sets a default, so each command and parameter is null until
        /// it is set or bound.
        /// </summary>
        public static readonly BindableProperty LongTapCommandProperty = BindableProperty.Create(
            nameof(LongTapCommand),
            typeof(ICommand),
            typeof(ImageWithLongPressGesture));

        public static readonly BindableProperty LongTapCommandParameterProperty = BindableProperty.Create(
            nameof(LongTapCommandParameter),
            typeof(object),
            typeof(ImageWithLongPressGesture));

        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(
            nameof(TapCommand),
            typeof(ICommand),
            typeof(ImageWithLongPressGesture));

        public static readonly BindableProperty TapCommandParameterProperty = BindableProperty.Create(
            nameof(TapCommandParameter),
            typeof(object),
            typeof(ImageWithLongPressGesture));

        public object LongTapCommandParameter
        {
            get => GetValue(LongTapCommandParameterProperty);
            set => SetValue(LongTapCommandParameterProperty, value);
        }

        public ICommand LongTapCommand
        {
            get => (ICommand)GetValue(LongTapCommandProperty);
            set => SetValue(LongTapCommandProperty, value);
        }

        public object TapCommandParameter
        {
            get => GetValue(TapCommandParameterProperty);
            set => SetValue(TapCommandParameterProperty, value);
        }

        public ICommand TapCommand
        {
            get => (ICommand)GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }

        public void HandleLongTap(object sender, EventArgs e)
        {
            // Nothing runs if the control is disabled, if no command is set (the ?? false turns a
            // null check into false) or if CanExecute rejects the parameter; CanExecute and
            // Execute get the same parameter value.
            if (this.IsEnabled && (this.LongTapCommand?.CanExecute(this.LongTapCommandParameter) ?? false))
            {
                this.LongTapCommand.Execute(this.LongTapCommandParameter);
            }
        }

        public void HandleTap(object sender, EventArgs e)
        {
            // Same guard as for the long tap, using the tap command and its own parameter.
            if (this.IsEnabled && (this.TapCommand?.CanExecute(this.TapCommandParameter) ?? false))
            {
                this.TapCommand.Execute(this.TapCommandParameter);
            }
        }
    }
}
