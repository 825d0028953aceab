/*
 * Defines the persisted employee record for a tenant. It optionally links the employee to one
 * access device and one position, and holds name, contact, photo and status fields. Virtual
 * collections link the employee to admissions, events, RFID card assignments, fingerprints and NFC
 * records. FullName is built in memory from the name parts and has no database column.
 */
using RFIDCardService.Models.Attributes;
using RFIDCardService.Models.Entities.Metadata;
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using System.Collections;
using NullGuard;

namespace RFIDCardService.Models.Entities
{
    [MetadataType(typeof(EmployeeMetadata))]
    public class Employee : TenantEntity
    {
        /// <summary>
        /// A property initializer runs before the constructor body, so Admissions is already an
        /// empty set when the constructor starts.
        /// </summary>
        [AllowNull]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public virtual ICollection<Admission> Admissions { get; set; } = new HashSet<Admission>();

        /// <summary>
        /// The constructor fills three more collections with empty sets. Fingerprints is not set
        /// and stays null until it is assigned or loaded.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public Employee()
        {
            Events = new HashSet<Event>();
            EmployeeRFIDCards = new HashSet<EmployeeRFIDCard>();
            NearFieldCommunications = new HashSet<NearFieldCommunication>();
        }

        public int Id { get; set; }

        /// <summary>
        /// By Entity Framework convention these nullable ids are the foreign keys for AccessDevice
        /// and Position, so an employee may have neither.
        /// </summary>
        public int? AccessDeviceId { get; set; }

        public int? PositionId { get; set; }

        /// <summary>
        /// Stored as smallint, so the limit cannot exceed 32767 minutes.
        /// </summary>
        [Column(TypeName = "smallint")]
        public short MaximumOutsideMinutes { get; set; }

        [AllowNull]
        public string PhoneNumber { get; set; }

        [AllowNull]
        public string FirstName { get; set; }

        [AllowNull]
        public string LastName { get; set; }

        [DateTimeTicksPropertyBind]
        public DateTime? Birthday { get; set; }

        public DateTime CreatedAt { get; set; }

        [AllowNull]
        public string Photo { get; set; }

        public bool EmployeeEnabled { get; set; }

        public bool IsFired { get; set; }

        [AllowNull]
        public virtual AccessDevice AccessDevice { get; set; }

        [AllowNull]
        public virtual Position Position { get; set; }

        [AllowNull]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public virtual ICollection<Event> Events { get; set; }

        [AllowNull]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public virtual ICollection<EmployeeRFIDCard> EmployeeRFIDCards { get; set; }
        
        [AllowNull]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public virtual ICollection<Fingerprint> Fingerprints { get; set; }

        [AllowNull]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public virtual ICollection<NearFieldCommunication> NearFieldCommunications { get; set; }

        /// <summary>
        /// [NotMapped] means FullName cannot be used inside LINQ-to-Entities queries. A null part
        /// becomes empty: FirstName "Ann" with LastName null gives "Ann " with a trailing space.
        /// </summary>
        [NotMapped]
        public string FullName
        {
            get
            {
                return $"{FirstName} {LastName}";
            }
        }
    }
}
