using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.XRef.Data;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    /// <summary>
    /// Display information of an object of the project (a block, a tag): the browsable, icon, name and
    /// comment are those of the hierarchy object's primary object; a deleted object shows as deleted.
    /// </summary>
    public abstract class CoreObjectDisplayInformation : BaseDisplayInformation
    {
        protected CoreObjectDisplayInformation(IWorkingContext workingContext, IXRefHierarchyObject hierarchyObject)
            : base(workingContext, hierarchyObject)
        {
        }

        protected ICoreObject CoreObject => HierarchyObject.GetPrimaryObject();

        public override IBrowsable GetBrowsable()
        {
            return CoreObject as IBrowsable;
        }

        public override ImageResource GetIcon()
        {
            return GetBrowsable()?.GetBrowsableType()?.GetIcon();
        }

        public override string GetName()
        {
            return CoreObject.GetName();
        }

        public override MultilingualText GetComment()
        {
            return GetBlockComment();
        }

        public override XRefObjectState GetState()
        {
            return CoreObject.IsDeleted ? XRefObjectState.Deleted : XRefObjectState.Active;
        }

        /// <summary>The comment of the object (its core attributes' comment); empty where it has none.</summary>
        protected MultilingualText GetBlockComment()
        {
            var attributes = (ICoreAttributes)CoreObject.GetAttributeSet(typeof(ICoreAttributes));
            return attributes?.Comment?.GetFormattedText(CultureInfo.CurrentUICulture) ?? string.Empty;
        }
    }
}
