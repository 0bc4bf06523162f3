// Stand-in for the host framework: marks a component as the factory the framework uses to create the named type
// (the framework's lifecycle registration is not here). Nothing in the parts reads the two flags, so they are kept
// as given.
using System;

namespace Siemens.Automation.ObjectFrame
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class DrivenLifeCycleFactoryAttribute : Attribute
    {
        public DrivenLifeCycleFactoryAttribute(string createdTypeName, bool firstOption, bool secondOption)
        {
            CreatedTypeName = createdTypeName;
            FirstOption = firstOption;
            SecondOption = secondOption;
        }

        /// <summary>Full name of the type the marked factory creates.</summary>
        public string CreatedTypeName { get; }

        public bool FirstOption { get; }

        public bool SecondOption { get; }
    }
}
