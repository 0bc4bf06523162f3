using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport
{
    /// <summary>
    /// The cross-reference support of the members of structured PLC tags (also accessed with a variable index): the kinds of objects and the browsable types it handles, as the
    /// support factory looks them up.
    /// </summary>
    [XRefObjectTypeMapping("IecplPlcTagMember", typeof(SPLXRefObjectType))]
    [BrowsableTypeMapping("INTERNAL.Siemens.Welrator.Lang.CrossReference.XRefBrowsable.VariableTagMemberAccessXRefBrowsable", "Siemens.Automation.DomainServices.TagService.VirtualMemberTags.VirtualMemberTagBLObject")]
    internal class PlcTagMemberXRefSupport : IXRefSupport
    {
    }
}
