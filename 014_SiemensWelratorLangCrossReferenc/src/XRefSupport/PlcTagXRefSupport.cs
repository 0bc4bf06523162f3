using Siemens.Automation.Basics;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport
{
    /// <summary>
    /// The cross-reference support of PLC tags (inputs, outputs, memory): the kinds of objects and the browsable types it handles, as the
    /// support factory looks them up.
    /// </summary>
    [XRefObjectTypeMapping("IecplPlcTag", typeof(SPLXRefObjectType))]
    [XRefObjectTypeMapping("IecplPlcInputTag", typeof(SPLXRefObjectType))]
    [XRefObjectTypeMapping("IecplPlcOutputTag", typeof(SPLXRefObjectType))]
    [XRefObjectTypeMapping("IecplPlcMemoryTag", typeof(SPLXRefObjectType))]
    [BrowsableTypeMapping("Siemens.Automation.DomainModel.EAMTZTagData")]
    internal class PlcTagXRefSupport : IXRefSupport
    {
        public PlcTagXRefSupport(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
        }

        public IWorkingContext WorkingContext { get; }
    }
}
