using Siemens.Automation.Basics;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport
{
    /// <summary>
    /// The cross-reference support of code blocks (organization, function and function block, system ones): the kinds of objects and the browsable types it handles, as the
    /// support factory looks them up.
    /// </summary>
    [XRefObjectTypeMapping("IecplCodeBlockOB", typeof(SPLXRefObjectType))]
    [XRefObjectTypeMapping("IecplCodeBlockFB", typeof(SPLXRefObjectType))]
    [XRefObjectTypeMapping("IecplCodeBlockFC", typeof(SPLXRefObjectType))]
    [XRefObjectTypeMapping("IecplCodeBlockSFB", typeof(SPLXRefObjectType))]
    [XRefObjectTypeMapping("IecplCodeBlockSFC", typeof(SPLXRefObjectType))]
    [XRefObjectTypeMapping("IecplCodeBlock", typeof(SPLXRefObjectType))]
    [BrowsableTypeMapping("Siemens.Welrator.Lang.Model.Blocks.CodeBlockData")]
    internal class CodeBlockXRefSupport : IXRefSupport
    {
        public CodeBlockXRefSupport(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
        }

        public IWorkingContext WorkingContext { get; }
    }
}
