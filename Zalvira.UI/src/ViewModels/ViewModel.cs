using Zalvira.Biz.Common;
using Zalvira.WCF.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Zalvira.UI.ViewModels
{
    /// <summary>
    /// Base view model that can be used for MVVM implementation on any platform.
    /// </summary>
    public abstract class ViewModel : IViewModel, INotifyPropertyChanged, INotifyDataErrorInfo
    {
        /// <summary>
        /// Allow the setting of a property, and raise the property changed event if 
        /// the new value is different than the existing value.
        /// </summary>
        /// <typeparam name="T">Type of the property</typeparam>
        /// <param name="storage">Reference to the backing field</param>
        /// <param name="value">Value to set</param>
        /// <param name="propertyName"><see cref="CallerMemberNameAttribute"/> provides compile-time safety for property names</param>
        /// <returns>true if changed</returns>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(storage, value))
                return false;

            storage = value;

            NotifyPropertyChanged(propertyName);

            return true;
        }

        /// <summary>
        /// Raises the property changed event for the supplied property name.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private int _BusyCount;

        private int BusyCount
        {
            get { return _BusyCount; }
            set
            {
                SetProperty(ref _BusyCount, value);
                NotifyPropertyChanged("IsBusy");
                NotifyPropertyChanged("Busy");
            }
        }

        private string _ErrorMessage = string.Empty;

        public string ErrorMessage
        {
            get => _ErrorMessage;
            protected set
            {
                SetProperty(ref _ErrorMessage, value);
            }
        }

        public bool IsDebugBuild
        {
            get
            {
#if DEBUG
                return true;
#else
                return false;
#endif
            }
        }

        /// <summary>
        /// Keeps the view model busy while the hold exists; disposing the hold releases it.
        /// </summary>
        protected sealed class BusyHold : IDisposable
        {
            private readonly ViewModel viewModel;

            public BusyHold(ViewModel viewModel)
            {
                this.viewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));

                this.viewModel.BusyCount++;
            }

            public void Dispose()
            {
                viewModel.BusyCount--;
            }
        }

        public bool IsBusy => BusyCount > 0;
        public bool Busy => BusyCount > 0;

        /// <summary>
        /// Runs all defined <see cref="ValidationAttribute"/>s on the view model and any child view model recursively.
        /// </summary>
        /// <returns>True if validation passes for fields and all child view models.</returns>
        /// <remarks>
        /// The HasErrors property was deprecated as modern view model consumers such as Xamarin Forms
        /// check HasErrors before ValidationPassed for a submit button for example.  HasErrors returns
        /// true when warnings only are present.
        /// </remarks>
        public bool Validate()
        {
            return Validate(EnumEx.GetValues<ValidationErrorSeverity>().ToArray());
        }
        
        /// <summary>
        /// Runs all defined <see cref="ValidationAttribute"/>s on the view model and any child view model recursively.
        /// </summary>
        /// <returns>True if no validation error of the supplied severities is found on fields and all child view models.</returns>
        /// <param name="valid">The severities that make validation fail.</param>
        public bool Validate(params ValidationErrorSeverity[] valid)
        {
            ValidateProperties();

            bool valid_ = true;

            if(CheckValidationSeverity(valid))
                valid_ = false;

            foreach (var child in childViewModelsToValidate)
            {
                if (!child.Validate(valid))
                    valid_ = false;
            }

            return valid_;
        }

        /// <summary>
        /// Clears all validation errors of this view model.
        /// </summary>
        protected void ResetValidation()
        {
            validationErrors.Clear();

            foreach(var prop in GetType().GetProperties())
                NotifyErrorsChanged(prop.Name);

            NotifyPropertyChanged("FirstValidationErrorMessage");
        }
        /// <summary>
        /// True if any validation warnings are present.
        /// </summary>
        public bool HasWarnings => CheckValidationSeverity(ValidationErrorSeverity.Warning);
        public bool ValidationPassed => !CheckValidationSeverity(ValidationErrorSeverity.Error);

        [Obsolete("Reference the ValidationPassed property instead", true)]
        public bool HasErrors =>CheckValidationSeverity(EnumEx.GetValues<ValidationErrorSeverity>().ToArray());
        
        /// <summary>
        /// Checks whether any validation error of the supplied severities is present.
        /// </summary>
        /// <param name="valid">Property determines if we want to look for warning, info or full error.</param>
        /// <returns>True if a validation error with one of the supplied severities exists.</returns>
        private bool CheckValidationSeverity(params ValidationErrorSeverity[] valid) // Param ValidationErrorSeverity allows multiple values to be used.
        {
            //Return false if collection errors in view models is null - meaning it hasn't been initiated.
            if(validationErrors == null)
                return false;
            foreach(var list in validationErrors)
            {
                foreach(var item in list.Value)
                {
                    if(valid.Contains(item.Severity))  
                        return true;
                }               
            }           
            return false;
        }

        /// <summary>
        /// Raised when validation errors have changed.  See <see cref="INotifyDataErrorInfo"/>.
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Clear all validation errors for this view model.  Raises NotifyErrorsChanged for all affected properties.
        /// </summary>
        public void ClearValidationErrors()
        {
            var propNames = validationErrors.Select(p => p.Key).ToList();

            validationErrors.Clear();

            foreach (var propName in propNames)
                NotifyErrorsChanged(propName);

            NotifyPropertyChanged("FirstValidationErrorMessage");
        }

        /// <summary>
        /// Retrieve validation errors for a property.
        /// </summary>
        /// <param name="propertyName">Name of a property on the view model.</param>
        /// <returns>A list of validation errors for the supplied property name.</returns>
        public IEnumerable GetErrors(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName) || !validationErrors.ContainsKey(propertyName))
                return new List<string>();

            return validationErrors[propertyName];
        }

        public IDictionary<string, ICollection<ValidationError>> GetErrors()
        {
            return validationErrors;
        }
        private void NotifyErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Fetches the first message in the validation error list recursively for the first property showing any
        /// validation errors.  Checks this model first, child models second.
        /// </summary>
        public string FirstValidationErrorMessage
        {
            get
            {
                if (validationErrors.Count > 0)
                    return validationErrors.First().Value.FirstOrDefault()?.Message;

                foreach (var child in childViewModelsToValidate)
                {
                    var childVMErrorMessage = child.FirstValidationErrorMessage;

                    if (!string.IsNullOrEmpty(childVMErrorMessage))
                        return childVMErrorMessage;
                }

                return null;
            }
        }
        /// <summary>
        /// Validates a specific property for the supplied property name on this view model only.
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <returns>True if all validation attributes are met</returns>
        public bool ValidateProperty(string propertyName)
        {
            ValidateProperty(propertyName, GetType().GetProperty(propertyName).GetValue(this));

            return !validationErrors.ContainsKey(propertyName);
        }

        /// <summary>
        /// Validates a specific property for the given value on this view model only.
        /// </summary>
        /// <param name="propertyName">Name of the property the value relates to.</param>
        /// <param name="value">The value to use for property checking.</param>
        protected void ValidateProperty(string propertyName, object value)
        {
            var results = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
            var validationContext = new ValidationContext(this, null, null) { MemberName = propertyName };

            // Remove the existing errors for the property.
            if (validationErrors.ContainsKey(propertyName))
                validationErrors.Remove(propertyName);

            if (!Validator.TryValidateProperty(value, validationContext, results))
            {
                validationErrors.Add(propertyName, results.SelectToList(vr =>
                    new ValidationError
                    {
                        Message = vr.ErrorMessage,
                        Severity = vr.ErrorMessage.StartsWith("Warning:") ? ValidationErrorSeverity.Warning : ValidationErrorSeverity.Error
                    }));
            }
            
            NotifyErrorsChanged(propertyName);
            NotifyPropertyChanged("FirstValidationErrorMessage");
        }

        /// <summary>
        /// Runs the validation for all properties on this view model.
        /// </summary>
        protected void ValidateProperties()
        {
            foreach (var prop in GetType().GetProperties())
                ValidateProperty(prop.Name, prop.GetValue(this));
        }

        /// <summary>
        /// Registers a child view model to be validated when the parent view model triggers the
        /// <see cref="Validate()"/> call.
        /// </summary>
        /// <param name="childViewModel">View model for a parent child relationship</param>
        protected void RegisterChildViewModel(ViewModel childViewModel, bool validates = true)
        {
            childViewModelsToValidate.Remove(childViewModel);

            if (!validates) 
                return;
            
            childViewModelsToValidate.Add(childViewModel);

            childViewModel.parentViewModel = this;

            //Handler to update the FirstValidationErrorMessage on the parent view model.
            PropertyBinding.SetHandler(childViewModel, "FirstValidationErrorMessage", () => NotifyPropertyChanged("FirstValidationErrorMessage"));
        }

        /// <summary>
        /// Registers multiple child view models to be validated when the parent view model triggers the
        /// <see cref="Validate()"/> call.
        /// </summary>
        /// <param name="childViewModels">View models for a parent child relationship</param>
        protected void RegisterChildViewModels(IEnumerable<ViewModel> childViewModels, bool validates = true)
        {
            foreach (var vm in childViewModels)
                RegisterChildViewModel(vm, validates);
        }

        /// <summary>
        /// Recursively deregisters all child view models.
        /// Dereferences all child view models via childViewModelsToValidate.Clear();
        /// </summary>
        protected void DeregisterChildViewModelsRecursive()
        {
            foreach (var childVM in childViewModelsToValidate)
                childVM.DeregisterChildViewModelsRecursive();

            childViewModelsToValidate.Clear();
        }

        /// <summary>
        /// Deregisters the supplied child view models.
        /// </summary>
        protected void DeregisterChildViewModels(IEnumerable<ViewModel> childViewModels)
        {
            foreach (var vm in childViewModels)
                DeregisterChildViewModel(vm);
        }

        /// <summary>
        /// Deregisters child view models.
        /// This removes the validation traversals from the parent view model.
        /// Some views may need to not be visible to the user so we deregister 
        /// the view model so it will not be validated with the other models.  
        /// </summary>
        protected void DeregisterChildViewModel(ViewModel childViewModel)
        {
            childViewModelsToValidate.Remove(childViewModel);
        }         

        /// <summary>
        /// Runs a task without waiting for the result, and continues execution.
        /// Use sparingly, can't be unit tested, often confused for asynchronous behavior.
        /// Exceptions are passed to <see cref="RaiseErrorOccurredEvent(Exception)"/>.
        /// </summary>
        protected async void RunTaskAndForget(Func<Task> method)
        {
            try
            {
                await method();
            }
            catch (Exception ex)
            {
                RaiseErrorOccurredEvent(ex);
            }
        }

        /// <summary>
        /// Awaitable variant of <see cref="RunTaskAndForget"/>, so it can be unit tested.
        /// Exceptions are passed to <see cref="RaiseErrorOccurredEvent(Exception)"/>.
        /// </summary>
        protected async Task RunTaskAndForgetAsync(Func<Task> method)
        {
            try
            {
                await method();
            }
            catch (Exception ex)
            {
                RaiseErrorOccurredEvent(ex);
            }
        }

        protected async void WatchTaskAndForget(Task task)
        {
            try
            {
                await task;
            }
            catch (Exception ex)
            {
                RaiseErrorOccurredEvent(ex);
            }
        }

        private ViewModel parentViewModel;
        private readonly Dictionary<string, ICollection<ValidationError>> validationErrors
            = new Dictionary<string, ICollection<ValidationError>>();
        private ISet<ViewModel> childViewModelsToValidate = new HashSet<ViewModel>();

        /// <summary>
        /// Raised when there is an exception.  Exceptions that occur outside of routines that should always be run
        /// within a try/catch should invoke this event (async void, fire and forget).
        /// </summary>
        public event ExceptionEventHandler ErrorOccurred
        {
            add
            {
                if (_ErrorOccurred == null || !_ErrorOccurred.GetInvocationList().Contains(value))
                    _ErrorOccurred += value;
            }
            remove
            {
                _ErrorOccurred -= value;
            }
        }

        /// <summary>
        /// Raise the ErrorOccurred event with the supplied exception.  This is a recommented wrapper
        /// around the ErrorOccurred event since the event delegate type can change.
        /// </summary>
        public void RaiseErrorOccurredEvent(object sender, ExceptionEventArgs e)
        {
            RaiseErrorOccurredEvent(e.Exception);
        }

        /// <summary>
        /// Raise the ErrorOccurred event with the supplied exception.
        /// </summary>
        public void RaiseErrorOccurredEvent(Exception ex)
        {
            ErrorMessage = ex.Message;

            if (_ErrorOccurred != null)
                _ErrorOccurred(this, new ExceptionEventArgs(ex));
            else
                throw new Exception($"RaiseErrorOccurredEvent handler not attached to the {this} viewmodel.", ex);
        }

        private ExceptionEventHandler _ErrorOccurred;

        /// <summary>
        /// Global exception handler for exceptions that occur within <see cref="LoadDataAsync"/>.
        /// Return true when the exception was handled; otherwise it is rethrown.
        /// </summary>
        public static Func<Exception, bool> ExceptionHandler { get; set; }

        public async Task LoadDataAsync()
        {
            try
            {
                await OnLoadDataAsync();
            }
            catch (Exception ex)
            {
                if (ExceptionHandler == null)
                    RaiseErrorOccurredEvent(ex);
                else
                {
                    bool handled = ExceptionHandler(ex);

                    if (!handled)
                        throw;
                }
            }
        }
        
        protected virtual Task OnLoadDataAsync()
        {
            return Task.CompletedTask;
        }

        protected virtual Task OnSuggestRefreshAsync()
        {
            return Task.CompletedTask;
        }

        protected Task SuggestParentRefreshAsync()
        {
            return parentViewModel?.OnSuggestRefreshAsync() ?? Task.CompletedTask;
        }

        public virtual void OnDestroy()
        {

            this.PropertyChanged = null;
        }

        public static Action<Exception> ExceptionLogger { get; set; }

        public void LogException(Exception ex)
        {
            if (ExceptionLogger != null)
                ExceptionLogger(ex);
            else
            {    //Raise the invocation list.
                if (_ErrorOccurred != null)
                RaiseErrorOccurredEvent(ex);
            }
        }

        protected bool SetPropertyAndValidate<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            bool propertyChanged = false;

            if (SetProperty(ref storage, value, propertyName))
                propertyChanged = true;

            ValidateProperty(propertyName, value);

            return propertyChanged;
        }
    }
}
