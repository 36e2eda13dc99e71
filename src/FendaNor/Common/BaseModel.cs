/*
 * Gives data models property-change notification and a reflective Fill that copies data-member
 * values from another model. Fill assigns every public [DataMember] property whose type is not a
 * BaseModel, then fills each BaseModel-typed child in place from the source's same-named property,
 * recursing down the graph. The notification helpers turn a lambda such as () => Name into "Name"
 * after checking that it names an instance property of this type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;

namespace FendaNor.Common
{
  [DataContract]
  public class BaseModel : INotifyPropertyChanged
  {
    /// <summary>
    /// Does the same as OnPropertyChanged(string), but the Obsolete attribute gives callers a
    /// compiler warning.
    /// </summary>
    [Obsolete]
    protected void RaisePropertyChanged(string propName)
    {
      if (PropertyChanged != null)
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
      }
    }

    public void Fill(BaseModel model)
    {
      if (model == null)
      {
        return;
      }

      PropertyInfo[] properties = this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);

      // BaseModel-typed properties are set aside whether or not they carry [DataMember], since
      // they are filled recursively instead of assigned.
      List<PropertyInfo> baseModels= properties.Where(p => typeof(BaseModel).IsAssignableFrom(p.PropertyType)).ToList();

      properties = properties.Where(p => p.GetCustomAttributes(typeof(DataMemberAttribute), true).Any() && !baseModels.Contains(p)).ToArray();

      foreach (PropertyInfo prop in properties)
      {
        // The PropertyInfo comes from this object's type, so model must be that type or a subtype,
        // and each copied property needs a setter.
        object value = prop.GetValue(model, null);
        prop.SetValue(this, value, null);
      }

      foreach (PropertyInfo prop in baseModels)
      {
        // A null child here stays null, because the source's child is only copied into an existing
        // one; the source type also needs a property of the same name.
        BaseModel obj = (BaseModel)prop.GetValue(this, null);
        BaseModel val = (BaseModel)model.GetType().GetProperty(prop.Name).GetValue(model, null);

        if (obj != null)
        {
          obj.Fill(val);
        }
      }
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
