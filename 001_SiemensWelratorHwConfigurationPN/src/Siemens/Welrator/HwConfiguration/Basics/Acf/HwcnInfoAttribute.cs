/*
 * Carries a description, vendor and owner for any code element; the values are kept exactly as
 * passed, and several instances may be applied.
 */
using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class HwcnInfoAttribute : Attribute
    {
        public HwcnInfoAttribute(string description, string vendor, string owner)
        {
            Description = description;
            Vendor = vendor;
            Owner = owner;
        }

        public string Description { get; }
        public string Vendor { get; }
        public string Owner { get; }
    }
}
