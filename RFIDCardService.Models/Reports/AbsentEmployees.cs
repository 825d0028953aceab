using RFIDCardService.Models.Entities;
using System;
using System.Collections.Generic;

namespace RFIDCardService.Models.Reports
{
    /// <summary>
    /// Класс AbsentEmployees.
    /// </summary>
    public class AbsentEmployees
    {
        /// <summary>
        /// Отсутствующие сотрудники
        /// </summary>
        private readonly List<Employee> employees;


        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AbsentEmployees" />.
        /// </summary>
        /// <param name="date">Отчетная дата, по которой расчитываются отсутствующие сотрудники.</param>
        public AbsentEmployees(DateTime date)
        {
            this.Date = date;
            // Employees exposes this same list as read-only, so callers see employees added after
            // they read the property.
            this.employees = new List<Employee>();
        }

        /// <summary>
        /// Gets the date.
        /// </summary>
        /// <value>The date.</value>
        public DateTime Date { get; }

        /// <summary>
        /// Отсутствующие сотрудники
        /// </summary>
        public IReadOnlyCollection<Employee> Employees { get { return employees; } }

        /// <summary>
        /// Добавление сотрудника в список отсутствующих
        /// </summary>
        /// <param name="employee">Сотрудник.</param>
        public void AddEmployee(Employee employee)
        {
            // There is no null or duplicate check, so an employee added twice appears twice.
            employees.Add(employee);
        }

        /// <summary>
        /// Добавление списка сотрудников в список отсутствующих
        /// </summary>
        /// <param name="employees">списка сотрудников.</param>
        public void AddEmployees(List<Employee> employees)
        {
            // AddRange copies the items, so later changes to the passed list do not reach this
            // report. A null list throws ArgumentNullException.
            this.employees.AddRange(employees);
        }
    }
}
