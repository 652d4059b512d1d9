/*
 * Tests ViewModel validation driven by data annotation attributes. Errors fail validation and
 * supply the first message, a message starting with "Warning:" counts as a warning, and registered
 * child view models take part in the parent's result.
 */
using System.ComponentModel.DataAnnotations;
using Xunit;
using Zalvira.UI.ViewModels;

namespace Zalvira.Tests.UI
{
    public class ViewModelValidationTests
    {
        private sealed class TitleViewModel : ViewModel
        {
            [Required(ErrorMessage = "Title is required.")]
            public string Title { get; set; }

            [Range(1, 10, ErrorMessage = "Warning: unusual quantity.")]
            public int Quantity { get; set; } = 1;

            public void AddChild(ViewModel child) => RegisterChildViewModel(child);
        }

        [Fact]
        public void Validate_Error_FailsAndReportsMessage_UntilCorrected()
        {
            var vm = new TitleViewModel();

            Assert.False(vm.Validate());
            Assert.False(vm.ValidationPassed);
            Assert.Equal("Title is required.", vm.FirstValidationErrorMessage);

            vm.Title = "Lamp";
            Assert.True(vm.Validate());
            Assert.Null(vm.FirstValidationErrorMessage);
        }

        [Fact]
        public void Validate_WarningPrefix_GivesWarningSeverity()
        {
            var vm = new TitleViewModel { Title = "Lamp", Quantity = 50 };

            // Quantity 50 is outside 1 to 10, so Validate fails, yet ValidationPassed stays true
            // because only a warning was raised; validating at Error severity ignores that
            // warning.
            Assert.False(vm.Validate());
            Assert.True(vm.ValidationPassed);
            Assert.True(vm.HasWarnings);
            Assert.True(vm.Validate(ValidationErrorSeverity.Error));
        }

        [Fact]
        public void Validate_InvalidChild_FailsParentAndSurfacesChildMessage()
        {
            var parent = new TitleViewModel { Title = "Lamp" };
            // The child has no Title, so the parent fails even though its own fields are valid.
            parent.AddChild(new TitleViewModel());

            Assert.False(parent.Validate());
            Assert.Equal("Title is required.", parent.FirstValidationErrorMessage);
        }
    }
}
