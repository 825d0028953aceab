/*
 * Binds a model property from a request value that holds DateTime ticks. The value named after the
 * property is read, its first string is parsed as a long, and the resulting DateTime is set on the
 * model. The method returns false, leaving the property unchanged, when no value was submitted or
 * it does not parse.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Web.Mvc;

namespace RFIDCardService.Models.Attributes
{
    /// <summary>
    /// Class DateTimeTicksPropertyBindAttribute.
    /// Implements the <see cref="System.Web.Mvc.PropertyBindAttribute" />
    /// </summary>
    /// <seealso cref="System.Web.Mvc.PropertyBindAttribute" />
    public class DateTimeTicksPropertyBindAttribute : PropertyBindAttribute
    {
        ///<inheritdoc/>
        public override bool BindProperty(ControllerContext controllerContext, ModelBindingContext bindingContext, PropertyDescriptor propertyDescriptor)
        {
            var result = false;
            var rawValue = bindingContext.ValueProvider.GetValue(propertyDescriptor.Name);
            if (rawValue != null)
            {
                var submittedValues = (string[])rawValue.RawValue;
                // When several values arrive under the same name, only the first is used.
                var firstValue = submittedValues.First();

                if (long.TryParse(firstValue, out var ticks))
                {
                    // Ticks count 100-nanosecond steps from 0001-01-01, so "0" binds
                    // DateTime.MinValue.
                    var date = new DateTime(ticks);
                    propertyDescriptor.SetValue(bindingContext.Model, date);
                    result = true;
                }
            }

            return result;
        }
    }
}
