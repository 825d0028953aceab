using RFIDCardService.Models.Extentions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RFIDCardService.Models.Reports
{
    /// <summary>
    /// Class EmployeeWorkingTimeList.
    /// Implements the <see cref="List{EmployeeWorkingTime}" />
    /// </summary>
    /// <seealso cref="List{EmployeeWorkingTime}" />
    public class EmployeeWorkingTimeList : List<EmployeeWorkingTime>
    {
        /// <summary>
        /// Gets the avarage start working time.
        /// </summary>
        /// <value>The avarage start working time.</value>
        public TimeSpan AvarageStartWorkingTime
        {
            get
            {
                // Each time is converted to the current user's zone before its time of day is
                // taken. This needs a principal with a time-zone claim unless the list is empty.
                return Avarage(this.Select(c => c.StartWorkingDateTime.ToClientDateTime().TimeOfDay).ToList());
            }
        }

        /// <summary>
        /// Gets the avarage end working time.
        /// </summary>
        /// <value>The avarage end working time.</value>
        public TimeSpan AvarageEndWorkingTime
        {
            get
            {
                return Avarage(this.Select(c => c.EndWorkingDateTime.ToClientDateTime().TimeOfDay).ToList());
            }
        }

        /// <summary>
        /// Gets the avarage duration working time.
        /// </summary>
        /// <value>The avarage duration working time.</value>
        public TimeSpan AvarageDurationWorkingTime => Avarage(this.Select(c => c.DurationWorkingTime).ToList());

        /// <summary>
        /// Avarages the specified source list.
        /// </summary>
        /// <param name="sourceList">The source list.</param>
        /// <returns>TimeSpan.</returns>
        private static TimeSpan Avarage(IEnumerable<TimeSpan> sourceList)
        {
            TimeSpan result;
            // An empty list averages to zero instead of letting Average throw.
            if (sourceList.Any())
            {
                // Average returns a double, and Convert.ToInt64 rounds it to the nearest tick. For
                // example, 08:00 and 09:00 give 08:30.
                var avarageInTicks = Convert.ToInt64(sourceList.Average(timeSpan => timeSpan.Ticks));
                result = new TimeSpan(avarageInTicks);
            }
            else
                result = new TimeSpan(0, 0, 0, 0);
            return result;
        }
    }
}
