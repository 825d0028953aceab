/*
 * Checks the PropertyBindAttribute on Employee.Birthday. It binds only when the posted key is
 * exactly Birthday and the value parses as a tick count, and then sets the property to a DateTime
 * of those ticks. A date string or another key returns false and leaves Birthday null.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using RFIDCardService.Models.Entities;
using Xunit;
using PropertyBindAttribute = RFIDCardService.Models.Attributes.PropertyBindAttribute;

namespace AccessMonitorDataManager.Models.Tests
{
    public class BindingTests
    {
        [Theory]
        [InlineData("Birthday", "637500000000000000", true)]
        [InlineData("Birthday", "2021-03-01", false)]
        [InlineData("Other", "637500000000000000", false)]
        public void BirthdayBindsFromTicksOnly(string key, string value, bool bound)
        {
            var employee = new Employee();
            var property = TypeDescriptor.GetProperties(typeof(Employee))["Birthday"];
            var attribute = property.Attributes.OfType<PropertyBindAttribute>().Single();
            // The metadata's model accessor returns this same employee, so a successful bind can
            // be seen on it afterwards.
            var bindingContext = new ModelBindingContext
            {
                ModelMetadata = new ModelMetadata(new EmptyModelMetadataProvider(), null, () => employee, typeof(Employee), null),
                ValueProvider = new NameValueCollectionValueProvider(new NameValueCollection { { key, value } }, CultureInfo.InvariantCulture)
            };

            var result = attribute.BindProperty(new ControllerContext(), bindingContext, property);

            Assert.Equal(bound, result);
            Assert.Equal(bound ? new DateTime(637500000000000000) : (DateTime?)null, employee.Birthday);
        }
    }
}
