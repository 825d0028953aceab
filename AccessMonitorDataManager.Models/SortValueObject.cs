using System.Diagnostics.CodeAnalysis;
using NullGuard;

namespace AccessMonitorDataManager.Models
{
    /// <summary>
    /// Вспомогательный класс предназначенный для привязки сущность-время
    /// для хранения кэшированных данных сущностей с последующей привязкой к ним
    /// желаймых значений (к примеру свойства Text при привязке к элементам ListBox).
    /// </summary>
    [NullGuard(ValidationFlags.AllPublic)]
    public class SortValueObject<T>
    {
        /// <summary>
        /// NullGuard rejects a null text, and a null sortValue when T is a reference type.
        /// </summary>
        public SortValueObject(T sortValue, string text)
        {
            Text = string.Empty;
            // Holds the underlying value, while Text is only what gets displayed.
            SortValue = sortValue;
            Text = text;
        }

        /// <summary>
        /// Сущность, которая хранит в себе отсортированные значения.
        /// </summary>
        public T SortValue { get; set; }
        /// <summary>
        /// Свойство хранит конкретные значения сущности.
        /// При переопределении метода <see cref="ToString()"/> возвращает значение свойства.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Переопределенный метод, возвращающий строковое представление класса.
        /// </summary>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public override string ToString() => Text;
    }
}
