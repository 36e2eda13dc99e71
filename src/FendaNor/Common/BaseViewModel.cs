/*
 * Base for WPF view models: it holds the Dispatcher, a Parent link and a Container link, and
 * raises PropertyChanged by name or from a property lambda, with the same argument checks as
 * BaseModel's helpers.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Threading;

namespace FendaNor.Common
{
  [DataContract]
  public class BaseViewModel : INotifyPropertyChanged
  {
    /// <summary>
    /// Set from the constructor; nothing in this class uses it, so subclasses must marshal onto it
    /// themselves.
    /// </summary>
    public Dispatcher Dispatcher { get; set; }
    public BaseViewModel Parent { get; set; }
    /// <summary>
    /// Unlike Parent, the constructor does not set this, so it stays null until assigned.
    /// </summary>
    public BaseViewModel Container { get; set; }

    public BaseViewModel(Dispatcher dispatcher, BaseViewModel parent)
    {
      Dispatcher = dispatcher;
      Parent = parent;
    }

    /// <summary>
    /// Empty by default; overrides supply the behaviour.
    /// </summary>
    public virtual void Refresh()
    {

    }

    #region INotifyPropertyChanged Members
    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string prop)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(prop));
      }
    }

    protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
    {
      var propertyName = ExtractPropertyName(propertyExpression);
      OnPropertyChanged(propertyName);
    }

    /// <summary>
    /// Example: OnPropertyChanged(() =&gt; Title) raises "Title", while a lambda such as () =&gt;
    /// GetTitle() or a field access throws ArgumentException before any event is raised.
    /// </summary>
    protected string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
    {
      if (propertyExpression == null)
      {
        throw new ArgumentNullException("propertyExpression");
      }

      var memberExpression = propertyExpression.Body as MemberExpression;
      if (memberExpression == null)
      {
        throw new ArgumentException("The expression is not a member access expression.", "propertyExpression");
      }

      var property = memberExpression.Member as PropertyInfo;
      if (property == null)
      {
        throw new ArgumentException("The member access expression does not access a property.", "propertyExpression");
      }

      if (!property.DeclaringType.IsAssignableFrom(this.GetType()))
      {
        throw new ArgumentException("The referenced property belongs to a different type.", "propertyExpression");
      }

      var getMethod = property.GetGetMethod(true);
      if (getMethod == null)
      {
        // this shouldn't happen - the expression would reject the property before reaching this far
        throw new ArgumentException("The referenced property does not have a get method.", "propertyExpression");
      }
      if (getMethod.IsStatic)
      {
        throw new ArgumentException("The referenced property is a static property.", "propertyExpression");
      }

      return memberExpression.Member.Name;
    }
    #endregion
  }
}
