using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The comment ("Comment") of a lean object; it can be changed.</summary>
    public class LeanCommentPropertyAdapter : LeanAttributePropertyAdapter
    {
        public LeanCommentPropertyAdapter(object propertyOwner, ILeanConfigObject context, Type propertyType, string propertyName)
            : base(propertyOwner, context, propertyType, propertyName, "Comment")
        {
        }
    }
}
