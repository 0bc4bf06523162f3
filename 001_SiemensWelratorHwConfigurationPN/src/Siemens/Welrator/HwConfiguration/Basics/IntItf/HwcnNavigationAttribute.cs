/*
 * Metadata that names a navigation, gives its kind and describes it; the constructor sets all
 * three values, which are then only read.
 */
using System;

namespace Siemens.Welrator.HwConfiguration.Basics.IntItf
{
    /// <summary>
    /// Any element may carry this attribute, several times over, with one instance for each
    /// navigation it declares.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class HwcnNavigationAttribute : Attribute
    {
        public HwcnNavigationAttribute(string navigation, HwcnNavigationType navigationType, string description)
        {
            Navigation = navigation;
            NavigationType = navigationType;
            Description = description;
        }

        public string Navigation { get; }
        public HwcnNavigationType NavigationType { get; }
        public string Description { get; }
    }
}
