using System;
using System.Windows.Input;

namespace AppStudio
{
    /// <summary>
    /// ICommand over an action without a parameter, like RelayCommand{T}; it can always execute.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action _execute;

        public DelegateCommand(Action execute)
        {
            if (execute == null) throw new ArgumentNullException("execute");

            _execute = execute;
        }

        public Boolean CanExecute(Object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(Object parameter)
        {
            _execute();
        }
    }
}
