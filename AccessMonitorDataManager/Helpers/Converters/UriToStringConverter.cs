using System;
using System.Globalization;
using System.Windows.Data;

namespace AccessMonitorDataManager.Helpers.Converters
{
  /// <summary>
  /// Shows a Uri as its string and turns edited text back into an absolute Uri.
  /// </summary>
  public class UriToStringConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo language)
    {
      if (targetType == null)
      {
        throw new ArgumentNullException(nameof(targetType));
      }

      if (language == null)
      {
        throw new ArgumentNullException(nameof(language));
      }

      // A null value or a non-Uri value yields an empty string.
      return (value as Uri)?.ToString() ?? string.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo language)
    {
      if (targetType == null)
      {
        throw new ArgumentNullException(nameof(targetType));
      }

      if (language == null)
      {
        throw new ArgumentNullException(nameof(language));
      }

      if (!(value is string str) || string.IsNullOrEmpty(str))
      {
        return null;
      }

      // A string without a scheme, or one made only of spaces, makes the constructor throw
      // UriFormatException.
      return new Uri(str, UriKind.Absolute);
    }
  }
}
