using System;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Marks what a member of the object model protects: an object, a property of it, a link or a value.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class KeyClassifiedAttribute : Attribute
    {
        public KeyClassifiedAttribute(ProtectionCategory category)
        {
            Category = category;
        }

        public ProtectionCategory Category { get; }
    }
}
