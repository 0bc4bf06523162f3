using Siemens.Automation.Basics;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport
{
    /// <summary>
    /// The cross-reference support of the members of the blocks' and PLC data types' interfaces (also accessed with a variable index): the kinds of objects and the browsable types it handles, as the
    /// support factory looks them up.
    /// </summary>
    [XRefObjectTypeMapping("IecplCodeBlockMember", typeof(SPLXRefObjectType))]
    [XRefObjectTypeMapping("IecplDataBlockMember", typeof(SPLXRefObjectType))]
    [XRefObjectTypeMapping("IecplUserDataTypeMember", typeof(SPLXRefObjectType))]
    [XRefObjectTypeMapping("IecplCodeBlockLocalConstant", typeof(SPLXRefObjectType))]
    [XRefObjectTypeMapping("IecplDataBlockLocalConstant", typeof(SPLXRefObjectType))]
    [BrowsableTypeMapping("INTERNAL.Siemens.Welrator.Lang.CrossReference.XRefBrowsable.UnifiedMemberAccessXRefBrowsable")]
    internal class InterfaceXRefSupport : IXRefSupport
    {
        public InterfaceXRefSupport(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
        }

        public IWorkingContext WorkingContext { get; }
    }
}
