/*
 * Pairs a list of admissions with a list of access device ids. The constructor stores both list
 * references as given, so the caller's later changes show through.
 */
using System.Collections.Generic;
using RFIDCardService.Models.Entities;

namespace RFIDCardService.Models.Models
{
    using Admission = RFIDCardService.Models.Entities.Admission;

    public class EnabledAdmsissions
    {
        public EnabledAdmsissions(List<Admission> activeDatatypeAdmissions, List<int> accessDeviceIds)
        {
            this.AccessDeviceIds = accessDeviceIds;
            this.ActiveDatatypeAdmissions = activeDatatypeAdmissions;

        }

        public List<Admission> ActiveDatatypeAdmissions { get; }

        public List<int> AccessDeviceIds { get; }
    }
}
