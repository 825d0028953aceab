/*
 * Treats two Employee instances as equal when their Id values match, so separate objects for the
 * same employee act as one dictionary key.
 */
using RFIDCardService.Models.Entities;
using System.Collections.Generic;

namespace RFIDCardService.Models.Reports
{
    /// <summary>
    /// Class EmployeeNoteComparer.
    /// Implements the <see cref="System.Collections.Generic.IEqualityComparer{Employee}" />
    /// </summary>
    /// <seealso cref="System.Collections.Generic.IEqualityComparer{Employee}" />
    public class EmployeeNoteComparer : IEqualityComparer<Employee>
    {
        ///<inheritdoc/>
        public bool Equals(Employee x, Employee y)
        {
            // A null on either side counts as unequal, so even two nulls do not match.
            if (x == null || y == null)
            {
                return false;
            }

            return x.Id == y.Id;
        }

        ///<inheritdoc/>
        public int GetHashCode(Employee obj)
        {
            // The hash uses only Id, which keeps it consistent with Equals.
            return obj.Id.GetHashCode();
        }
    }
}
