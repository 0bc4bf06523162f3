using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid.Controller
{
    /// <summary>
    /// A system constant of the tag window: its name, data type, hardware identifier, the object
    /// that uses it and its comment (and the tag it was read from, if any). Created without
    /// arguments, it is the root of the rows.
    /// </summary>
    internal class SystemTagBrowsables : SystemTagBaseBrowsable
    {
        internal SystemTagBrowsables()
        {
        }

        internal SystemTagBrowsables(string tagName, string tagType, string hwIdentifier, string userBy, string comment, IBLTag tag = null)
        {
            TagName = tagName;
            TagType = tagType;
            HwIdentifier = hwIdentifier;
            UserBy = userBy;
            Comment = comment;
            Tag = tag;
        }

        internal string TagName { get; }

        internal string TagType { get; }

        internal string HwIdentifier { get; }

        internal string UserBy { get; }

        internal string Comment { get; }

        internal IBLTag Tag { get; }

        /// <summary>The object named in <see cref="UserBy"/>, when it was resolved.</summary>
        internal ICoreObject TagOwner { get; set; }

        public override IBrowsableTypeInfo GetBrowsableType()
        {
            return null;
        }
    }
}
