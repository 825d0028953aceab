using RFIDCardService.Models.Extentions;
using System;

namespace RFIDCardService.Models.Reports
{
    /// <summary>
    /// Class EmployeeWorkingTime.
    /// </summary>
    public class EmployeeWorkingTime
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeeWorkingTime"/> class.
        /// </summary>
        /// <param name="startWorkingDateTime">Start working date time.</param>
        /// <param name="endWorkingDateTime">End working date time.</param>
        /// <param name="dateTime">Date time.</param>
        /// <param name="minimumWorkingTime">Minimum working time.</param>
        public EmployeeWorkingTime(DateTime startWorkingDateTime,
                                   DateTime endWorkingDateTime,
                                   DateTime dateTime,
                                   TimeSpan minimumWorkingTime)
        {
            // Start and end may come in either order, because the duration is the absolute
            // difference. For example, 09:00 and 17:30 give 8h30 whichever is passed first.
            this.StartWorkingDateTime = startWorkingDateTime;
            this.EndWorkingDateTime = endWorkingDateTime;
            this.DateTime = dateTime;
            // DurationWorkingTime reads the two dates assigned above, so they must be set before
            // this check. A duration exactly equal to the minimum is not a warning. IsWarning is
            // fixed here and does not change when DateTime is reassigned.
            if (this.DurationWorkingTime < minimumWorkingTime)
            {
                this.IsWarning = true;
            }
        }

        /// <summary>
        /// Gets the start working date time.
        /// </summary>
        /// <value>The start working date time.</value>
        public DateTime StartWorkingDateTime { get; }

        /// <summary>
        /// Gets the end working date time.
        /// </summary>
        /// <value>The end working date time.</value>
        public DateTime EndWorkingDateTime { get; }

        /// <summary>
        /// Gets the duration working time.
        /// </summary>
        /// <value>The duration working time.</value>
        public TimeSpan DurationWorkingTime => (this.StartWorkingDateTime - this.EndWorkingDateTime).Duration();

        /// <summary>
        /// Gets or sets the date time.
        /// </summary>
        /// <value>The date time.</value>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is warning.
        /// </summary>
        /// <value><c>true</c> if this instance is warning; otherwise, <c>false</c>.</value>
        public bool IsWarning { get; }
    }
}
