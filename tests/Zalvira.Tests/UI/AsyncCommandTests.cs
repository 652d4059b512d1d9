/*
 * Tests how AsyncCommand<Probe> sends faults from its work and from its can-execute predicate to
 * the static ExceptionHandler, whose return value decides whether a fault is absorbed or rethrown.
 * They also check when a run raises change notifications on the command and on its CancelCommand.
 * Each test sets the handler itself before it runs the command.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xunit;
using Zalvira.UI.Commands;

namespace Zalvira.Tests.UI
{
    public class AsyncCommandTests
    {
        // A result type of its own, so the static handler is not shared with other tests.
        private sealed class Probe { }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task ExecuteAsync_Fault_AbsorbedOnlyWhenHandlerReturnsTrue(bool handled)
        {
            Exception seen = null;
            // The handler records what it got, and its return value decides whether the awaited
            // run rethrows.
            AsyncCommand<Probe>.ExceptionHandler = e => { seen = e; return handled; };
            var fault = new InvalidOperationException("scan failed");
            // Task.Yield makes the throw happen after the first await, so the fault reaches the
            // test only through the task that ExecuteAsync returns.
            var command = new AsyncCommand<Probe>(async (param, token) => { await Task.Yield(); throw fault; });

            var run = command.ExecuteAsync(null);

            if (handled)
                await run;
            else
                Assert.Same(fault, await Assert.ThrowsAsync<InvalidOperationException>(() => run));
            Assert.Same(fault, seen);
            Assert.False(command.IsRunning);
            // The faulted task stays in Execution even when the handler absorbed the fault.
            Assert.True(command.Execution.IsFaulted);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task ARun_AnnouncesCancelEnabledAtItsStart_AndBothCommandsAgainAtItsEnd(bool fails)
        {
            AsyncCommand<Probe>.ExceptionHandler = e => true;
            var work = new TaskCompletionSource<Probe>();
            var command = new AsyncCommand<Probe>((param, token) => work.Task);
            var cancelAnnounced = new List<bool>();
            int changes = 0;
            command.CancelCommand.CanExecuteChanged += (s, e) => cancelAnnounced.Add(command.CancelCommand.CanExecute(null));
            command.CanExecuteChanged += (s, e) => changes++;

            var run = command.ExecuteAsync(null);
            // One announcement with CanExecute true exists before the work finishes, so it was
            // raised at the start of the run.
            Assert.Equal(new[] { true }, cancelAnnounced);
            if (fails) work.SetException(new InvalidOperationException("scan failed")); else work.SetResult(null);
            await run;

            Assert.Equal(new[] { true, false }, cancelAnnounced);
            // The two changes are one at the start of the run and one at its end, in both
            // outcomes.
            Assert.Equal(2, changes);
            Assert.True(command.CanExecute(null));
        }

        [Fact]
        public void CanExecute_PredicateThrows_HandledGivesFalse_UnhandledRethrows()
        {
            var command = new AsyncCommand<Probe>((param, token) => Task.FromResult<Probe>(null),
                param => throw new InvalidOperationException("bad state"));

            AsyncCommand<Probe>.ExceptionHandler = e => true;
            // When the handler absorbs the predicate's exception, CanExecute reports false.
            Assert.False(command.CanExecute(null));

            // With no handler the predicate's exception escapes CanExecute.
            AsyncCommand<Probe>.ExceptionHandler = null;
            Assert.Throws<InvalidOperationException>(() => command.CanExecute(null));
        }
    }
}
