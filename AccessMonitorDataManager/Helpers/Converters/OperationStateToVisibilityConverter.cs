using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using AccessMonitorDataManager.Models;

namespace AccessMonitorDataManager.Helpers.Converters
{
  /// <summary>
  /// Shows an element only while an OperationState value matches the name given as
  /// ConverterParameter and collapses it otherwise, for one-way bindings.
  /// </summary>
  public class OperationStateToVisibilityConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo language)
    {
      if (value == null)
      {
        throw new ArgumentNullException(nameof(value));
      }

      if (targetType == null)
      {
        throw new ArgumentNullException(nameof(targetType));
      }

      if (parameter == null)
      {
        throw new ArgumentNullException(nameof(parameter));
      }

      if (language == null)
      {
        throw new ArgumentNullException(nameof(language));
      }

      // The value must be a boxed OperationState, or the cast throws.
      string currentState = ((OperationState)value).ToString();

      // Equals compares case-sensitively, so the parameter must spell the enum member exactly as
      // ToString gives it; Collapsed, unlike Hidden, also frees the element's layout space.
      return parameter.ToString().Equals(currentState) ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo language)
    {
      if (value == null)
      {
        throw new ArgumentNullException(nameof(value));
      }

      if (targetType == null)
      {
        throw new ArgumentNullException(nameof(targetType));
      }

      if (parameter == null)
      {
        throw new ArgumentNullException(nameof(parameter));
      }

      if (language == null)
      {
        throw new ArgumentNullException(nameof(language));
      }

      // Turning Visibility back into a state is not supported, so this always throws once the
      // arguments are present.
      throw new NotSupportedException();
    }
  }
}
