using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The name ("Name") of a lean object; it can be changed.</summary>
    public class LeanNamePropertyAdapter : LeanAttributePropertyAdapter
    {
        public LeanNamePropertyAdapter(object propertyOwner, ILeanConfigObject context, Type propertyType, string propertyName)
            : base(propertyOwner, context, propertyType, propertyName, "Name")
        {
        }
    }
}
