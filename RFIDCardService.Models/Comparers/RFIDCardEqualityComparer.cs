/*
 * Equality comparer for RFIDCard whose two methods forward to the default comparer for that type.
 * Cards therefore compare through RFIDCard's own Equals and GetHashCode, or by reference when
 * those are not overridden.
 */
using RFIDCardService.Models.Entities;

namespace RFIDCardService.Models.Comparers
{
    using RFIDCardService.Models.Entities;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Class RFIDCardEqualityComparer.
    /// Implements the <see cref="System.Collections.Generic.EqualityComparer{RFIDCard}" />
    /// </summary>
    /// <seealso cref="EqualityComparer{RFIDCard}" />
    public class RFIDCardEqualityComparer : EqualityComparer<RFIDCard>
    {
        ///<inheritdoc/>
        public override bool Equals(RFIDCard x, RFIDCard y)
        {
            return EqualityComparer<RFIDCard>.Default.Equals(x, y);
        }

        ///<inheritdoc/>
        public override int GetHashCode(RFIDCard obj)
        {
            return EqualityComparer<RFIDCard>.Default.GetHashCode(obj);
        }
    }
}
