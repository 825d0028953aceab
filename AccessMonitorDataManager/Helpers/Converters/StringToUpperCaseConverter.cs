using System;
using System.Globalization;
using System.Windows.Data;

namespace AccessMonitorDataManager.Helpers.Converters
{
  /// <summary>
  /// Upper-cases string values for display; anything that is not a string, including null, becomes
  /// an empty string.
  /// </summary>
  public class StringToUpperCaseConverter : IValueConverter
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

      string str = value as string;
      // Whitespace-only strings pass through unchanged.
      if (!string.IsNullOrWhiteSpace(str))
      {
        // Uses the thread's current culture, not the language argument.
        str = str.ToUpper();
      }

      return str ?? string.Empty;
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

      // Always throws once the null checks pass.
      throw new NotSupportedException();
    }
  }
}
