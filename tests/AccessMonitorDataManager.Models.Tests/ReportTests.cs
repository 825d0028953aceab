/*
 * Checks the report models: EmployeeWorkingTime's duration and its warning against a minimum,
 * EmployeeWorkingTimeList's averages, and AbsentEmployeesDto's pairing of absent employees with
 * their notes.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using RFIDCardService.Models.Entities;
using RFIDCardService.Models.Reports;
using Xunit;

namespace AccessMonitorDataManager.Models.Tests
{
    public class ReportTests
    {
        [Fact]
        public void WorkingTimeWarnsOnlyBelowTheMinimumInEitherOrder()
        {
            var day = new DateTime(2021, 1, 11);

            // Start and end are passed in reverse order, but the duration still comes out as 8.5
            // hours. That is below the 9-hour minimum, so it warns, while 8.5 against 8.5 does
            // not.
            var reversed = new EmployeeWorkingTime(day.AddHours(17.5), day.AddHours(9), day, TimeSpan.FromHours(9));
            var exact = new EmployeeWorkingTime(day.AddHours(9), day.AddHours(17.5), day, TimeSpan.FromHours(8.5));

            Assert.Equal(TimeSpan.FromHours(8.5), reversed.DurationWorkingTime);
            Assert.True(reversed.IsWarning);
            Assert.False(exact.IsWarning);
        }

        [Fact]
        public void WorkingTimeListAveragesInTheClientTimeZone()
        {
            var list = new EmployeeWorkingTimeList
            {
                new EmployeeWorkingTime(new DateTime(2021, 1, 11, 8, 0, 0), new DateTime(2021, 1, 11, 16, 0, 0), new DateTime(2021, 1, 11), TimeSpan.Zero),
                new EmployeeWorkingTime(new DateTime(2021, 1, 12, 9, 0, 0), new DateTime(2021, 1, 12, 18, 0, 0), new DateTime(2021, 1, 12), TimeSpan.Zero),
            };

            // Berlin is UTC+1 in January.
            using (new PrincipalScope(new Claim("OlsonDatabaseId", "Europe/Berlin")))
            {
                // The starts 08:00 and 09:00 average 08:30, and Berlin's extra hour gives 09:30.
                // The ends 16:00 and 18:00 average 17:00, which becomes 18:00.
                Assert.Equal(new TimeSpan(9, 30, 0), list.AvarageStartWorkingTime);
                Assert.Equal(new TimeSpan(18, 0, 0), list.AvarageEndWorkingTime);
            }

            // The durations of 8 and 9 hours average 8:30 with no principal set. An empty list
            // gives zero instead of failing.
            Assert.Equal(new TimeSpan(8, 30, 0), list.AvarageDurationWorkingTime);
            Assert.Equal(TimeSpan.Zero, new EmployeeWorkingTimeList().AvarageStartWorkingTime);
        }

        [Fact]
        public void AbsentEmployeeNotesAreJoinedById()
        {
            var createdAt = new DateTime(2021, 1, 11, 10, 0, 0);
            // To() builds the entity and turns the CreatedAt ticks back into a DateTime.
            var note = new AbsentEmployeeNoteViewModel { ToWhomId = 1, Text = "ill", CreatedAt = createdAt.Ticks }.To();
            var stray = new AbsentEmployeeNote { ToWhomId = 3 };
            var employees = new List<Employee> { new Employee { Id = 1 }, new Employee { Id = 2 } };

            // The note for id 3 matches no employee and is dropped.
            var report = new AbsentEmployeesDto(createdAt.Date, employees, new List<AbsentEmployeeNote> { note, stray });

            Assert.Equal(createdAt, note.CreatedAt);
            Assert.Equal(2, report.AbsentEmployees.Count);
            Assert.Single(report.AbsentEmployeesNotes);
            // A new Employee with the same Id finds the note, so the dictionary matches employees
            // by Id.
            Assert.Same(note, report.AbsentEmployeesNotes[new Employee { Id = 1 }]);
        }
    }
}
