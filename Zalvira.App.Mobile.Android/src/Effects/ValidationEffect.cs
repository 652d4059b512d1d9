/*
 * Shows a view model's first validation error for one property as the Android error text of an
 * EditText native control. When the effect is attached, it subscribes to the bound view model's
 * ErrorsChanged event and applies the current error straight away. Each later change for the
 * matching property applies the error again. The property name is read from the shared
 * Zalvira.UI.Effects.ValidationEffect attached to the same element.
 */
using Zalvira.UI.ViewModels;
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms.Platform.Android;
using AEditText = Android.Widget.EditText;
using ARelativeLayout = Android.Widget.RelativeLayout;


namespace Zalvira.App.Mobile.Android.Effects
{
    public class ValidationEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            var vm = Element.BindingContext as ViewModel;
            
            if (vm != null)
            {
                // Removing the handler before adding it means a repeated attach still leaves one
                // subscription, so each change is handled once.
                vm.ErrorsChanged -= ViewModel_ErrorsChanged;
                vm.ErrorsChanged += ViewModel_ErrorsChanged;
                ApplyValidationError(GetPropertyName());
            }
        }

        protected override void OnDetached()
        {
            var vm = Element.BindingContext as ViewModel;
            if (vm != null)
            {
                vm.ErrorsChanged -= ViewModel_ErrorsChanged;
            }             
        }

        private void ViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            var propName = GetPropertyName();
            if (e.PropertyName == propName)
            {
                ApplyValidationError(propName);
            }
        }

        private string GetPropertyName()
        {
            // Single throws if the element carries no Zalvira.UI.Effects.ValidationEffect, or more
            // than one.
            var effect = Element.Effects.OfType<Zalvira.UI.Effects.ValidationEffect>().Single();
            return effect.PropertyName;
        }

        private void ApplyValidationError(string propertyName)
        {
            var vm = Element.BindingContext as ViewModel;

            if (vm != null)
            {
                var errors = vm.GetErrors(propertyName);
                // When the property has no errors, FirstOrDefault yields null and assigning null
                // clears the EditText's error indicator.
                var firstError = errors.Cast<ValidationError>()?.FirstOrDefault()?.Message;
             
                // Native controls that are not EditText are left untouched.
                if (Control is AEditText txtView)
                {
                    txtView.Error = firstError;
                }
            }
        }
    }
}
