/*
 * Given a source browsable and a member browsable, returns the cross-reference hierarchy object
 * for that source, placed at the member's interface location.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.Crossreference
{
    public interface IIECPL_XRefClientSupport
    {
        IXRefHierarchyObject GetXRefHierarchyObjectForSourceObjectWithInterfaceLocation(IBrowsable sourceBrowsable, IBrowsable memberBrowsable);
    }
}
