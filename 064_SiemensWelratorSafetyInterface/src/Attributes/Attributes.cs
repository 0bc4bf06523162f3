/*
 * Declares five sealed attributes: two extend CategoryAttribute to group marked fields under a
 * category string, one stores a uint, and two only mark their target.
 */
using System;
using System.ComponentModel;

namespace Siemens.Welrator.Safety.Interface.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Interface)]
    public sealed class CrcCheckAttribute : Attribute
    {
        /// <summary>
        /// Set only by the constructor, so reflection returns the value written in the attribute
        /// usage.
        /// </summary>
        public uint Crc { get; }

        public CrcCheckAttribute(uint crc)
        {
            Crc = crc;
        }
    }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CustomerSpecificSettingsCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// Both resource ids have public setters, so named arguments in the attribute usage can
        /// override the constructor values.
        /// </summary>
        public string RessourceIdInfo { get; set; }
        
        public string RessourceIdName { get; set; }
        
        /// <summary>
        /// The enum member's name becomes the category text, so renaming a member changes the
        /// category of every field marked with it.
        /// </summary>
        public CustomerSpecificSettingsCategoryAttribute(CustomerSpecificSettingsCategoryId category, string ressourceIdName, string ressourceIdInfo) 
            : base(category.ToString())
        {
            RessourceIdName = ressourceIdName;

            RessourceIdInfo = ressourceIdInfo;
        }
    }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DevelopmentSettingsCategoryAttribute : CategoryAttribute
    {
        public bool ChangeBrivobexOutput { get; }

        public DevelopmentSettingsCategoryAttribute(string category, bool changeBrivobexOutput)
            : base(category)
        {
            ChangeBrivobexOutput = changeBrivobexOutput;
        }
    }
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class ValidatedNotNullAttribute : Attribute
    {
        /// <summary>
        /// Holds no data; only its presence on a parameter matters.
        /// </summary>
        public ValidatedNotNullAttribute() { }
    }
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class ValueObjectAttribute : Attribute
    {
        public ValueObjectAttribute() { }
    }
}
