namespace RFIDCardService.Models.Reports
{
    using Entities;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Class AbsentEmployeesDto.
    /// </summary>
    public class AbsentEmployeesDto
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AbsentEmployeesDto" /> class.
        /// </summary>
        /// <param name="date">The date.</param>
        /// <param name="employees">The employees.</param>
        /// <param name="absentEmployeeNotes">The absent employee notes.</param>
        public AbsentEmployeesDto(DateTime date,
                                  ICollection<Employee> employees,
                                  ICollection<AbsentEmployeeNote> absentEmployeeNotes)
        {
            // This is an inner join on Employee.Id = ToWhomId. Employees without a note are
            // missing from the dictionary but stay in AbsentEmployees, and notes for employees not
            // in the list are dropped.
            var employeeNotePairs = employees
                .Join(inner: absentEmployeeNotes,
                      outerKeySelector: c => c.Id,
                      innerKeySelector: c => c.ToWhomId,
                      resultSelector: (c, a) => new KeyValuePair<Employee, AbsentEmployeeNote>(c, a))
                .ToList();

            // Keys are matched by Id, so two notes for the same employee make ToDictionary throw
            // ArgumentException.
            this.AbsentEmployeesNotes = employeeNotePairs.ToDictionary(c => c.Key, c => c.Value, new EmployeeNoteComparer());
            this.AbsentEmployees = employees;
            this.Date = date;
        }


        /// <summary>
        /// Gets the absent employees notes.
        /// </summary>
        /// <value>The absent employees notes.</value>
        public IDictionary<Employee, AbsentEmployeeNote> AbsentEmployeesNotes { get; }

        /// <summary>
        /// Gets the absent employees.
        /// </summary>
        /// <value>The absent employees.</value>
        public ICollection<Employee> AbsentEmployees { get; }

        /// <summary>
        /// Gets the date.
        /// </summary>
        /// <value>The date.</value>
        public DateTime Date { get; }
    }
}
