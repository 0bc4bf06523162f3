using Siemens.Automation.Basics;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport
{
    /// <summary>
    /// The cross-reference support of data blocks: the kinds of objects and the browsable types it handles, as the
    /// support factory looks them up.
    /// </summary>
    [XRefObjectTypeMapping("IecplDataBlock", typeof(SPLXRefObjectType))]
    [BrowsableTypeMapping("Siemens.Simatic.Lang.Model.Blocks.DataBlockData")]
    internal class DataBlockXRefSupport : IXRefSupport
    {
        public DataBlockXRefSupport(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
        }

        public IWorkingContext WorkingContext { get; }
    }
}
