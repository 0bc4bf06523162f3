#nullable enable
using System;
using System.Reflection;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.TechTrace.Editor.Common.DataBinding
{
    /// <summary>
    /// Represents hosted property attribute defining information for <see cref="HostedProperty"/>
    /// </summary>
    public struct HostedPropertyDescriptor
    {
        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <value>The name of the property.</value>
        public String PropertyName { get; private set; }

        /// <summary>
        /// Gets internationalized version of the property name.
        /// </summary>
        /// <value>The property name multi language string.</value>
        public MultiLanguageString PropertyNameInternational { get; private set; }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        /// <value>The type of the property.</value>
        public Type PropertyType { get; private set; }

        /// <summary>
        /// Gets the property info associated with this descriptor.
        /// </summary>
        /// <value>The property info.</value>
        public PropertyInfo? PropertyInfo { get; private set; }


        /// <summary>
        ///  Initializes a new instance of the <see cref="HostedPropertyDescriptor"/> class
        /// </summary>
        /// <param name="propertyInfo">The property info associated with this descriptor.</param>
        /// <param name="propertyNameInternational">The property name internationalized version (multilang)</param>
        public HostedPropertyDescriptor(PropertyInfo propertyInfo, MultiLanguageString propertyNameInternational) : this()
        {
            // The name and type are taken from the reflected property, so they stay consistent
            // with PropertyInfo.
            ExceptionHelper.ThrowIfNull(propertyInfo, nameof(propertyInfo));
            ExceptionHelper.ThrowIfNull(propertyNameInternational, nameof(propertyNameInternational));

            PropertyName = propertyInfo.Name;
            PropertyType = propertyInfo.PropertyType;
            PropertyInfo = propertyInfo;
            PropertyNameInternational = propertyNameInternational;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HostedPropertyDescriptor"/> class.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyNameInternational">The property name internationalized version (multilang).</param>
        /// <param name="propertyType">Type of the property.</param>
        public HostedPropertyDescriptor(string propertyName, MultiLanguageString propertyNameInternational, Type propertyType) : this()
        {
            // Without reflection info, PropertyInfo stays null; consumers have to handle both
            // constructor forms.
            ExceptionHelper.ThrowIfEmpty(propertyName, nameof(propertyName));
            ExceptionHelper.ThrowIfNull(propertyNameInternational, nameof(propertyNameInternational));
            ExceptionHelper.ThrowIfNull(propertyType, nameof(propertyType));

            PropertyName = propertyName;
            PropertyType = propertyType;
            PropertyInfo = null;
            PropertyNameInternational = propertyNameInternational;
        }
    }
}
