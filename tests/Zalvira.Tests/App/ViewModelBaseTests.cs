/*
 * Checks that a view model's named execution region runs one action at a time. A nested run in the
 * same region is refused with false while a different region still runs. An action that throws
 * lets its exception through and leaves the region free for the next run.
 */
using System;
using Xunit;
using Zalvira.App.Mobile.ViewModels;

namespace Zalvira.Tests.App
{
    public class ViewModelBaseTests
    {
        private sealed class RegionViewModel : ViewModelBase
        {
            public bool TryRun(string region, Action action) => TryInvokeActionInExecutionRegionExclusively(region, action);
        }

        [Fact]
        public void ExecutionRegion_RefusesANestedRun_AndIsFreedAfterAFailure()
        {
            var vm = new RegionViewModel();
            bool? nested = null, other = null;

            Assert.True(vm.TryRun("scan", () =>
            {
                nested = vm.TryRun("scan", () => throw new InvalidOperationException("must not run"));
                other = vm.TryRun("camera", () => { });
            }));
            Assert.False(nested);
            Assert.True(other);

            Assert.Throws<InvalidOperationException>(() => vm.TryRun("scan", () => throw new InvalidOperationException()));
            Assert.True(vm.TryRun("scan", () => { }));
        }
    }
}
