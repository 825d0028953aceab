/*
 * Holds employees in an ItemCollection and builds display groups after filtering them by NFC tag
 * state. Each public grouping method filters with IsEmployeeSatisfyParameter and groups by a key:
 * first letter of last name, first letter of first name, or position name. It wraps each grouping
 * in a SortingQuery and hands the sequence to FillGroups, which flattens and orders it. The
 * queries run over the collection's current contents on every call. Name grouping expects
 * non-blank names, since First on an empty trimmed name throws.
 */
using RFIDCardService.Models.Entities;
using System.Collections.Generic;
using System.Linq;
using NullGuard;
using System;
using System.Collections.ObjectModel;

namespace AccessMonitorDataManager.Models
{
    /// <summary>
    /// Класс для обработки и сортировки данных при работе с NFC метками
    /// </summary>
    [NullGuard(ValidationFlags.AllPublic)]
    public class EmployeesData
    {
        private readonly ItemCollection collection = new ItemCollection();

        public EmployeesData()
        {
        }

        public EmployeesData(List<Employee> employees)
        {
            collection = new ItemCollection();
            foreach (var e in employees)
            {
                collection.Add(e);
            }
        }

        /// <summary>
        /// Appends in list order with no duplicate check, so an employee added twice shows up twice
        /// in every grouping.
        /// </summary>
        public void AddRange(List<Employee> employees)
        {
            foreach (var e in employees)
            {
                collection.Add(e);
            }
        }

        /// <summary>
        /// Returns the same ItemCollection object, so adding through it changes later grouping
        /// results.
        /// </summary>
        public ItemCollection Collection => collection;

        /// <summary>
        /// Decides whether an employee passes the NFC filter; a value outside the three handled
        /// cases leaves result false and drops the employee.
        /// </summary>
        private bool IsEmployeeSatisfyParameter(Employee employee, NFCSortValues parameter)
        {
            bool result = false;
            switch (parameter)
            {
                case NFCSortValues.Any:
                    result = true;

                    break;
                // With passes when at least one tag has no DisableDate, e.g. tags [DisableDate
                // set, DisableDate empty] pass.
                case NFCSortValues.With:
                    if (employee.NearFieldCommunications.Any(d => !d.DisableDate.HasValue))
                    {
                        result = true;
                    }

                    break;
                // Without is the exact complement of With: it passes when there are no tags or
                // every tag has a DisableDate, so an empty tag list passes and the mix above
                // fails.
                case NFCSortValues.Without:
                    // проверка на пустую метку
                    if (employee.NearFieldCommunications.Any())
                    {
                        if (employee.NearFieldCommunications.All(d => d.DisableDate.HasValue))
                        {
                            result = true;
                        }
                    }
                    else
                    {
                        result = true;
                    }
                    break;
            }

            return result;
        }
        /// <summary>
        /// Сгруппировать сотрудников по первой букве фамилии
        /// </summary>
        /// <returns></returns>
        public List<GroupInfoList<Employee>> GetGroupsByLastNameLetter(NFCSortValues parameter) 
            => FillGroups(collection
                                    .Where(item => IsEmployeeSatisfyParameter(item, parameter))
                                    .GroupBy(item => item.LastName.Trim().First().ToString())
                                    .Select(g => new SortingQuery
                                    {
                                        GroupName = g.Key,
                                        Items = g
                                    })).ToList();
        /// <summary>
        /// Сгруппировать сотрудников по первой букве имени
        /// </summary>
        /// <returns></returns>
        public List<GroupInfoList<Employee>> GetGroupsByFirstNameLetter(NFCSortValues parameter) 
            => FillGroups(collection
                                    .Where(item => IsEmployeeSatisfyParameter(item, parameter))
                                    .GroupBy(item => item.FirstName.Trim().First().ToString())
                                    .Select(g => new SortingQuery
                                    {
                                        GroupName = g.Key,
                                        Items = g
                                    })).ToList();
        /// <summary>
        /// Сгруппировать сотрудников по занимаемой позиции
        /// </summary>
        /// <returns></returns>
        public List<GroupInfoList<Employee>> GetGroupsByPosition(NFCSortValues parameter) 
            => FillGroups(collection
                                    .Where(item => IsEmployeeSatisfyParameter(item, parameter))
                                    .OrderBy(item => item?.Position?.PositionName)
                                    .GroupBy(item => item?.Position?.PositionName)
                                    .Select(g => new SortingQuery
                                    {
                                        GroupName = g.Key ?? "#",
                                        Items = g
                                    }), 
                                    positionKey: true).ToList();

        /// <summary>
        /// Each employee becomes its own one-item GroupInfoList carrying the group's key, so three
        /// employees under "И" yield three slices keyed "И", not one list of three.
        /// </summary>
        private List<GroupInfoList<Employee>> FillGroups(IEnumerable<SortingQuery> query, bool positionKey = false)
        {
            var result = new List<GroupInfoList<Employee>>();

            foreach (var queryItem in query)
            {
                var key = queryItem.GroupName;
                foreach (var item in queryItem.Items)
                {
                    var groupSlice = new GroupInfoList<Employee>
                    {
                        Key = key
                    };
                    groupSlice.Add(item);
                    result.Add(groupSlice);
                }
            }
            // For positions, slices keyed "#" (no position) start first because OrderBy puts null
            // names first; this moves them to the end, and the stable sort keeps the rest in
            // position-name order.
            if (positionKey)
            {
                return result.OrderBy(x => x.Key.ToString() == "#")
                             .ThenBy(x => x.Key.ToString() != "#")
                             .ToList();
            }

            // Keys are strings compared through the default object comparer, so ordering is
            // culture-sensitive; the stable sort keeps same-letter slices in collection order.
            return result.OrderBy(x => x.Key).ToList();
        }

        /// <summary>
        /// Pairs a display key with its grouping so FillGroups reads GroupName, which holds "#"
        /// where the position grouping's own key is null.
        /// </summary>
        private class SortingQuery
        {
            public string GroupName { get; set; }
            public IGrouping<string, Employee> Items { get; set; }
        }
    }
}
