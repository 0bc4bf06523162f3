using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Openness.ObjectModel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The find extension dlc of the PLC languages (named by FindExtension, MemberBrowsableProvider, PlcBlockFinderDlc).
    /// </summary>
    public interface IFindExtensionDlc
    {
        /// <summary>The browsables below the parent over the relation that pass the filter and carry the attribute values.</summary>
        IList<IBrowsable> Find(IBrowsable parent, string relationName, IBrowsingFilter browsingFilter, IDictionary<IAttribute, object> attributes,
            IFindExtensionSupport support);
    }
}
