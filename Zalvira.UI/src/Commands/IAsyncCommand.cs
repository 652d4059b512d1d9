/*
 * A command that can be awaited and exposes its run's observable task.
 */
using System.Windows.Input;
using System.Threading.Tasks;

namespace Zalvira.UI.Commands
{
    public interface IAsyncCommand<TResult> : ICommand
    {
        Task ExecuteAsync(object parameter);
        NotifyTask<TResult> Execution { get; }
    }
}
