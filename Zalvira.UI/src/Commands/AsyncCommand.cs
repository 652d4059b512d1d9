/*
 * Adapts plain Task delegates, with or without a parameter and an optional predicate, into
 * AsyncCommand<object>. Each delegate is wrapped so that it ignores the cancellation token and
 * returns null as the result. Without a predicate, only the base class's check for a running
 * execution limits execution.
 */
using System;
using System.Threading.Tasks;

namespace Zalvira.UI.Commands
{
    public class AsyncCommand : AsyncCommand<object>
    {
        public Func<bool, Task> PrintShippingLabel { get; }

        public AsyncCommand(Func<Task> command)
            : base(async (param, token) =>
            {
                    await command();
                    return null;
            }, param => true)
        { }

        public AsyncCommand(Func<object, Task> command)
            : base(async (param, token) =>
            {
                    await command(param);
                    return null;
            }, param => true)
        { }

        /// <summary>
        /// The cast to T happens inside the wrapper, so a parameter of the wrong type throws when
        /// the command runs and is routed through ExceptionHandler like any other failure.
        /// </summary>
        public static AsyncCommand Create<T>(Func<T, Task> command)
        {
            return new AsyncCommand(param => command((T)param));
        }

        public static AsyncCommand Create<T>(Func<T, Task> command, Func<T, bool> canExecute)
        {
            return new AsyncCommand(param => command((T)param),
                param => canExecute((T)param));
        }

        public AsyncCommand(Func<Task> command, Func<bool> canExecute)
            : base(async (param, token) =>
            {
                    await command();
                    return null;
            }, param => canExecute())
        { }


        public AsyncCommand(Func<object, Task> command, Func<object, bool> canExecute)
            : base(async (param, token) =>
            {
                    await command(param);
                    return null;
            }, canExecute)
        { }
    }
}
