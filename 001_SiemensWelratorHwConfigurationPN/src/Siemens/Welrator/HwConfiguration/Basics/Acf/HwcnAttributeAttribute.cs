/*
 * Holds, read-only, what the constructor is given, and may be placed on any code element; since
 * AllowMultiple is true, one ACF class can declare several attributes with several instances.
 */
using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>Declares an attribute that an ACF serves: its name, type, access and description.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class HwcnAttributeAttribute : Attribute
    {
        public HwcnAttributeAttribute(string name, Type attributeType, HwcnAttributeAccessTypes accessType, object defaultValue, string description)
        {
            Name = name;
            AttributeType = attributeType;
            AccessType = accessType;
            // The default value is kept as a plain object, so nothing checks that it matches
            // AttributeType.
            DefaultValue = defaultValue;
            Description = description;
        }

        public string Name { get; }
        public Type AttributeType { get; }
        public HwcnAttributeAccessTypes AccessType { get; }
        public object DefaultValue { get; }
        public string Description { get; }
    }
}
