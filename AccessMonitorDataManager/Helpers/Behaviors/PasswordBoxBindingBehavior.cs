/*
 * Binds a PasswordBox to a view model in both directions through SecureString, since PasswordBox
 * exposes no bindable password. Typing raises PasswordChanged, and the handler writes the box's
 * SecurePassword straight onto the source property named by the Password binding, found by
 * reflection, instead of going through the binding. Values coming the other way arrive through
 * ReceivedPassword and are copied into the box. ClearPassword empties the box on demand.
 * IsReadonly blocks keyboard input.
 */
using AccessMonitorDataManager.Infrastructure.Extensions;
using System;
using System.Reflection;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace AccessMonitorDataManager.Helpers.Behaviors
{
  public class PasswordBoxBindingBehavior : Behavior<PasswordBox>
  {
    /// <summary>
    /// Only a change to true clears the box, and a property callback fires only when the value
    /// changes, so the source must set it back to false before it can clear again.
    /// </summary>
    public static readonly DependencyProperty ClearPasswordProperty = DependencyProperty.Register(
      nameof(ClearPassword),
      typeof(bool),
      typeof(PasswordBoxBindingBehavior),
      new PropertyMetadata(false, OnClearPasswordPropertyChanged));

    /// <summary>
    /// Only its binding is used, to find the source object and path; the property's own value is
    /// never set by this class.
    /// </summary>
    public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register(
      nameof(Password),
      typeof(SecureString),
      typeof(PasswordBoxBindingBehavior),
      new PropertyMetadata(null));

    public static readonly DependencyProperty ReceivedPasswordProperty = DependencyProperty.Register(
      nameof(ReceivedPassword), 
      typeof(SecureString),
      typeof(PasswordBoxBindingBehavior),
      new PropertyMetadata(null, OnSecurePasswordChanged));

    public static readonly DependencyProperty IsReadonlyProperty = DependencyProperty.Register(
      nameof(IsReadonly),
      typeof(bool),
      typeof(PasswordBoxBindingBehavior),
      new PropertyMetadata(false));

    protected override void OnAttached()
    {
      AssociatedObject.PasswordChanged += OnPasswordBoxValueChanged;
      AssociatedObject.KeyDown += OnAssociatedObjectKeyDown;
    }

    public bool ClearPassword
    {
      get => (bool) GetValue(ClearPasswordProperty);
      set => SetValue(ClearPasswordProperty, value);
    }

    public SecureString Password
    {
      get => (SecureString) GetValue(PasswordProperty);
      set => SetValue(PasswordProperty, value);
    }

    /// <summary>
    /// Kept apart from Password so that writing into the box from the source does not feed back
    /// into the source.
    /// </summary>
    public SecureString ReceivedPassword
    {
      get => (SecureString) GetValue(ReceivedPasswordProperty);
      set => SetValue(ReceivedPasswordProperty, value);
    }

    public bool IsReadonly
    {
      get => (bool) GetValue(IsReadonlyProperty);
      set => SetValue(IsReadonlyProperty, value);
    }

    private void OnAssociatedObjectKeyDown(object sender, KeyEventArgs e)
    {
      // Marks every KeyDown that reaches the box as handled while IsReadonly is true; the password
      // is still set through ReceivedPassword and ClearPassword.
      if (IsReadonly)
      {
        e.Handled = true;
      }
    }

    private static void OnClearPasswordPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is PasswordBoxBindingBehavior instance && (bool) e.NewValue)
      {
        // Setting the text raises PasswordChanged, so an empty SecureString is also pushed to the
        // source.
        instance.AssociatedObject.Password = string.Empty;
      }
    }

    private static void OnSecurePasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is PasswordBoxBindingBehavior instance)
      {
        var password = (SecureString)e.NewValue;
        try
        {
          // Unhooked while the box is filled so the value just received is not written back to the
          // source as if the user typed it.
          instance.AssociatedObject.PasswordChanged -= instance.OnPasswordBoxValueChanged;
          // A null ReceivedPassword empties the box.
          instance.AssociatedObject.Password = password == null ? string.Empty : password.GetInsecureString();
          instance.AssociatedObject.PasswordChanged += instance.OnPasswordBoxValueChanged;
        }
        catch (OutOfMemoryException) { }
      }
    }

    private void OnPasswordBoxValueChanged(object sender, RoutedEventArgs e)
    {
      BindingExpression bindingExpression = BindingOperations.GetBindingExpression(this, PasswordProperty);
      // GetProperty takes the path as one property name, so a nested path such as "A.B" yields
      // null and the method returns without writing anything.
      PropertyInfo propertyInfo = bindingExpression?.DataItem.GetType().GetProperty(bindingExpression.ParentBinding.Path.Path);

      if (propertyInfo == null)
      {
        return;
      }

      propertyInfo.SetValue(bindingExpression.DataItem, AssociatedObject.SecurePassword, null);
    }
  }
}
