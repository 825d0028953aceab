/*
 * Defines a named job position for a tenant and the employees who hold it. The constructor starts
 * the Employees collection as an empty set.
 */
using RFIDCardService.Models.Entities.Metadata;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using NullGuard;

namespace RFIDCardService.Models.Entities
{
    [MetadataType(typeof(PositionMetadata))]
    public class Position : TenantEntity
    {
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public Position()
        {
            Employees = new HashSet<Employee>();
        }

        public int Id { get; set; }

        /// <summary>
        /// PositionName is optional and is limited to 50 characters.
        /// </summary>
        [StringLength(50)]
        [AllowNull]
        public string PositionName { get; set; }

        /// <summary>
        /// The IsDeleted flag marks a position as deleted while its row stays in the table.
        /// </summary>
        public bool IsDeleted { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public virtual ICollection<Employee> Employees { get; set; }
    }
}
