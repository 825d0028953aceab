using System;
using System.ComponentModel;
using System.Web.Mvc;

namespace RFIDCardService.Models.Attributes
{
    /// <summary>
    /// Class PropertyBindAttribute.
    /// Implements the <see cref="System.Attribute" />
    /// </summary>
    /// <seealso cref="System.Attribute" />
    public abstract class PropertyBindAttribute : Attribute
    {
        /// <summary>
        /// Binds the property.
        /// </summary>
        /// <param name="controllerContext">The controller context.</param>
        /// <param name="bindingContext">The binding context.</param>
        /// <param name="propertyDescriptor">The property descriptor.</param>
        /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
        public abstract bool BindProperty(ControllerContext controllerContext, ModelBindingContext bindingContext, PropertyDescriptor propertyDescriptor);
    }
}
