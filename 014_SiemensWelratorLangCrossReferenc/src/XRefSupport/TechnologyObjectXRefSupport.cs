using Siemens.Automation.Basics;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport
{
    /// <summary>
    /// The cross-reference support of technology objects (their data blocks): the kinds of objects and the browsable types it handles, as the
    /// support factory looks them up.
    /// </summary>
    [XRefObjectTypeMapping("IecplTechnologyObjectDataBlock", typeof(SPLXRefObjectType))]
    [BrowsableTypeMapping("Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData")]
    internal class TechnologyObjectXRefSupport : IXRefSupport
    {
        public TechnologyObjectXRefSupport(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
        }

        public IWorkingContext WorkingContext { get; }
    }
}
