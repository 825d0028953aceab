/*
 * Append-only employee collection that EmployeesData groups from, exposing only enumeration and
 * Add over an ObservableCollection.
 */
using RFIDCardService.Models.Entities;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NullGuard;

namespace AccessMonitorDataManager.Models
{
    /// <summary>
    /// Коллекция сотрудников используемая в сортировке
    /// </summary>
    [NullGuard(ValidationFlags.AllPublic)]
    public class ItemCollection : IEnumerable<Employee>
    {
        /// <summary>
        /// Enumeration follows insertion order and keeps duplicates; adding while enumerating makes
        /// the enumerator throw.
        /// </summary>
        private readonly ObservableCollection<Employee> itemCollection = new ObservableCollection<Employee>();

        public IEnumerator<Employee> GetEnumerator() => itemCollection.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Add(Employee item)
        {
            itemCollection.Add(item);
        }
    }
}
