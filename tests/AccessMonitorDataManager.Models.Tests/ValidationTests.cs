/*
 * Runs DataAnnotations validation over Tenant, RFIDCard and Event and compares the exact error
 * messages produced, each with the field's display label filled in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using RFIDCardService.Models;
using RFIDCardService.Models.Entities;
using Xunit;

namespace AccessMonitorDataManager.Models.Tests
{
    public class ValidationTests
    {
        static ValidationTests()
        {
            // Lets the validator read RFIDCard's labels from its MetadataType class, as MVC does.
            TypeDescriptor.AddProviderTransparent(
                new AssociatedMetadataTypeTypeDescriptionProvider(typeof(RFIDCard)), typeof(RFIDCard));
        }

        [Theory]
        [InlineData(null, "The field Name is required.")]
        [InlineData("A", "The field Name must be between 2 and 25 characters long.")]
        [InlineData("Hub", null)]
        public void TenantNameMessagesComeFromCommonResources(string name, string message)
        {
            var errors = Validate(new Tenant { Name = name });

            // A valid name must give no errors at all.
            Assert.Equal(message == null ? new string[0] : new[] { message }, errors);
        }

        [Fact]
        public void NegativeCardNumberGetsRangeAndDigitsMessages()
        {
            // -1 breaks both the 0 to 16777215 range and the digits-only rule. The messages are
            // sorted ordinally so the check does not depend on the order they are reported in.
            var errors = Validate(new RFIDCard { CardNumber = -1 });

            Assert.Equal(
                new[]
                {
                    "The field Card number must be between 0 and 16777215.",
                    "The field Card number must consist of digits only."
                },
                errors.OrderBy(e => e, StringComparer.Ordinal));
        }

        [Fact]
        public void EventWithoutDataTypeGetsTheRangeMessage()
        {
            // DataTypeForAccess is left at its default, which is outside 1 to 4.
            var errors = Validate(new Event { SideType = SideType.In });

            Assert.Contains("The field DataTypeForAccess must be between 1 and 4.", errors);
        }

        private static List<string> Validate(object entity)
        {
            var results = new List<ValidationResult>();
            // The final true makes the validator check every property attribute, not just the
            // required ones.
            Validator.TryValidateObject(entity, new ValidationContext(entity), results, true);
            return results.Select(r => r.ErrorMessage).ToList();
        }
    }
}
