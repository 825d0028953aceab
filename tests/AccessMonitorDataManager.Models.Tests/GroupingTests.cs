/*
 * Checks EmployeesData's three groupings: by last-name initial, by first-name initial and by
 * position name, each filtered by NFCSortValues. Slices renders each group as its key followed by
 * its members' first names, so a whole grouping can be compared as strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RFIDCardService.Models.Entities;
using Xunit;

namespace AccessMonitorDataManager.Models.Tests
{
    public class GroupingTests
    {
        [Fact]
        public void GroupsByLastNameFirstNameAndPositionWithNoPositionLast()
        {
            var data = new EmployeesData(Employees());

            // Bob's leading spaces are skipped, so he is grouped under B, which sorts before L.
            // Within L, Ann stays ahead of Al, as in the input list.
            Assert.Equal(new[] { "B:Bob", "L:Ann", "L:Al" }, Slices(data.GetGroupsByLastNameLetter(NFCSortValues.Any)));
            Assert.Equal(new[] { "A:Ann", "A:Al", "B:Bob" }, Slices(data.GetGroupsByFirstNameLetter(NFCSortValues.Any)));
            // Positions sort by name, and an employee without a position goes last under "#".
            Assert.Equal(new[] { "Admin:Al", "Dev:Ann", "#:Bob" }, Slices(data.GetGroupsByPosition(NFCSortValues.Any)));
        }

        [Theory]
        [InlineData(NFCSortValues.With, "L:Ann")]
        [InlineData(NFCSortValues.Without, "B:Bob,L:Al")]
        public void NfcFilterKeepsEmployeesWithOrWithoutAnActiveCode(NFCSortValues filter, string expected)
        {
            var data = new EmployeesData(Employees());

            Assert.Equal(expected, string.Join(",", Slices(data.GetGroupsByLastNameLetter(filter))));
        }

        /// <summary>
        /// Ann has an active code, Bob none, Al only a disabled one. Bob's last name starts with
        /// spaces and he has no position.
        /// </summary>
        private static List<Employee> Employees()
        {
            var ann = new Employee { FirstName = "Ann", LastName = "Lee", Position = new Position { PositionName = "Dev" } };
            ann.NearFieldCommunications.Add(new NearFieldCommunication { Data = 1 });
            var bob = new Employee { FirstName = "Bob", LastName = "  Brown" };
            var al = new Employee { FirstName = "Al", LastName = "Lane", Position = new Position { PositionName = "Admin" } };
            al.NearFieldCommunications.Add(new NearFieldCommunication { Data = 2, DisableDate = new DateTime(2021, 1, 1) });
            return new List<Employee> { ann, bob, al };
        }

        private static IEnumerable<string> Slices(List<GroupInfoList<Employee>> groups)
        {
            return groups.Select(g => $"{g.Key}:{string.Join("+", g.Select(e => e.FirstName))}");
        }
    }
}
