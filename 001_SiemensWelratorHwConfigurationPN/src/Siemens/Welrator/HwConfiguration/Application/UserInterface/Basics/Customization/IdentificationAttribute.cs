using System;

namespace Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Customization
{
    /// <summary>
    /// Declares a view-customizing DLC: the view it customizes and, optionally, the name of the
    /// customization.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IdentificationAttribute : Attribute
    {
        public IdentificationAttribute(string viewType)
            : this(viewType, null)
        {
        }

        public IdentificationAttribute(string viewType, string name)
        {
            ViewType = viewType;
            Name = name;
        }

        public string ViewType { get; }

        public string Name { get; }
    }
}
