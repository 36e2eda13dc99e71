/*
 * Adapts delegates to WPF's ICommand, either in a parameterless form or in a form that takes the
 * command parameter. Each constructor fills one execute/can-execute pair and leaves the other
 * null, and CanExecute and Execute use whichever pair is set. Subscribers to CanExecuteChanged
 * hear both WPF's global requery and explicit RaiseCanExecuteChanged calls.
 */
using System;
using System.Windows.Input;

namespace FendaNor.Common
{
  public class DelegateCommand : ICommand
  {
    readonly Action _executeMethod = null;
    readonly Action<object> _parametrizedExecuteMethod = null;
    readonly Func<bool> _canExecuteMethod = null;
    readonly Func<object,bool> _parametrizedCanExecuteMethod = null;
    /// <summary>
    /// Private copy of the CanExecuteChanged subscribers, kept so RaiseCanExecuteChanged can notify
    /// them directly.
    /// </summary>
    EventHandler _canExecuteChangedEvent;

    /// <summary>
    /// constructor
    /// </summary>
    public DelegateCommand(Action executeMethod)
      : this(executeMethod, null)
    { }

    /// <summary>
    /// constructor
    /// </summary>
    public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
    {
      if (executeMethod == null)
      {
        throw new ArgumentNullException("executeMethod");
      }
      _executeMethod = executeMethod;
      _canExecuteMethod = canExecuteMethod;
    }

    /// <summary>
    /// constructor
    /// </summary>
    public DelegateCommand(Action<object> parametrizedExecuteMethod)
      : this(parametrizedExecuteMethod, null)
    { }

    /// <summary>
    /// constructor
    /// </summary>
    public DelegateCommand(Action<object> parametrizedExecuteMethod, Func<object, bool> canExecuteMethod)
    {
      if (parametrizedExecuteMethod == null)
      {
        throw new ArgumentNullException("executeMethod");
      }
      _parametrizedExecuteMethod = parametrizedExecuteMethod;
      _parametrizedCanExecuteMethod = canExecuteMethod;
    }



    #region ICommand Members
    /// <summary>
    /// can execute.
    /// </summary>
    public bool CanExecute(object param)
    {
      // With no predicate the command is always enabled; in the parameterless form the parameter
      // is ignored.
      if (_canExecuteMethod != null)
      {
        return _canExecuteMethod();
      }
      else if (_parametrizedCanExecuteMethod != null)
      {
        return _parametrizedCanExecuteMethod(param);
      }
      return true;
    }
 
    /// <summary>
    /// can execute changed
    /// </summary>
    public event EventHandler CanExecuteChanged
    {
      add
      {
        // Registering with CommandManager.RequerySuggested lets WPF re-check CanExecute on its own
        // triggers, such as changes of focus or input.
        CommandManager.RequerySuggested += value;
        this._canExecuteChangedEvent += value;
      }
      remove
      {
        CommandManager.RequerySuggested -= value;
        this._canExecuteChangedEvent -= value;
      }
    }
 
    /// <summary>
    /// execute.
    /// </summary>
    public void Execute(object param)
    {
      // A null _executeMethod means the parametrized constructor ran, and it rejected a null
      // delegate, so the else branch always has a delegate to call.
      if (_executeMethod != null)
      {
        _executeMethod();
      }
      else
      {
        _parametrizedExecuteMethod(param);
      }
    }

    #endregion

    /// <summary>
    /// Raises can execute changed
    /// </summary>
    public void RaiseCanExecuteChanged()
    {
      this.OnCanExecuteChanged();
    }
 
    /// <summary>
    /// Raises can execute changed
    /// </summary>
    protected virtual void OnCanExecuteChanged()
    {
      // Copied to a local so that a concurrent unsubscribe cannot null the field between the check
      // and the call.
      EventHandler handler = this._canExecuteChangedEvent;
      if (handler != null)
      {
        handler(this, new EventArgs());
      }
    }
  }
}
