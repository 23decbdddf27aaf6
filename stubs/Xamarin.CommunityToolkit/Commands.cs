// Stand-in for Xamarin.CommunityToolkit (not served): the command factory and the asynchronous
// commands the app creates.
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.ObjectModel
{
    /// <summary>
    /// Creates commands: a Xamarin.Forms Command for a synchronous action, an AsyncCommand for a
    /// delegate that returns a Task.
    /// </summary>
    public static class CommandFactory
    {
        public static Command Create(Action execute)
        {
            return new Command(execute);
        }

        public static Command Create(Action execute, Func<bool> canExecute)
        {
            return new Command(execute, canExecute);
        }

        /// <summary>
        /// The command runs execute only with a parameter of type T (or null where T allows it).
        /// </summary>
        public static Command<T> Create<T>(Action<T> execute)
        {
            return new Command<T>(execute);
        }

        public static AsyncCommand Create(Func<Task> execute)
        {
            return new AsyncCommand(execute);
        }
    }

    /// <summary>
    /// A command whose work returns a Task. Execute starts the work and awaits it, so an exception
    /// from the work surfaces on the caller's synchronization context.
    /// </summary>
    public class AsyncCommand<T> : ICommand
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<object, bool> _canExecute;

        public AsyncCommand(Func<T, Task> execute)
            : this(execute, null)
        {
        }

        protected AsyncCommand(Func<T, Task> execute, Func<object, bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Asks the condition given at creation; a command without one can always run.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public async void Execute(object parameter)
        {
            await _execute(parameter == null ? default(T) : (T)parameter);
        }

        /// <summary>
        /// Tells bound controls to ask CanExecute again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The Xamarin.Forms name for RaiseCanExecuteChanged.
        /// </summary>
        public void ChangeCanExecute()
        {
            RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// An AsyncCommand that takes no parameter.
    /// </summary>
    public class AsyncCommand : AsyncCommand<object>
    {
        public AsyncCommand(Func<Task> execute)
            : base(_ => execute())
        {
        }

        public AsyncCommand(Func<Task> execute, Func<bool> canExecute)
            : base(_ => execute(), _ => canExecute())
        {
        }

        public AsyncCommand(Func<Task> execute, Func<object, bool> canExecute)
            : base(_ => execute(), canExecute)
        {
        }
    }
}
