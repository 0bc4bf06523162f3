using Siemens.Automation.Basics;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport
{
    /// <summary>
    /// The cross-reference support of the instructions called in the program: the kinds of objects and the browsable types it handles, as the
    /// support factory looks them up.
    /// </summary>
    [XRefObjectTypeMapping("IecplInstruction", typeof(SPLXRefObjectType))]
    [BrowsableTypeMapping("Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData")]
    internal class InstructionXRefSupport : IXRefSupport
    {
        public InstructionXRefSupport(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
        }

        public IWorkingContext WorkingContext { get; }
    }
}
