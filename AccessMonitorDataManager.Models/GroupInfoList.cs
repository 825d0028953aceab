using RFIDCardService.Models.Entities;
using System.Collections.Generic;
using NullGuard;

namespace AccessMonitorDataManager.Models
{
    /// <summary>
    /// List для отображения в виде группированных сотрудников
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [NullGuard(ValidationFlags.AllPublic)]
    public class GroupInfoList<T> : List<Employee>
    {
        /// <summary>
        /// NullGuard requires a non-null Key. FillGroups calls Key.ToString() and orders by it.
        /// </summary>
        public object Key { get; set; }

        /// <summary>
        /// Hides List's struct enumerator, so foreach over this type yields an
        /// IEnumerator&lt;Employee&gt;.
        /// </summary>
        public new IEnumerator<Employee> GetEnumerator() => base.GetEnumerator();
    }
}
