using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.DataBags
{
    /// <summary>
    /// The base of the code block extension data bags: the relation from the code block to its data bags, with the number
    /// StandardCodeBlockDataBagData gives it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class CodeBlockDataBagBaseData
    {
        public static class InRelations
        {
            public static readonly RelationId CodeBlockExtensionDataBags = GeneratedCodeHelper.CreateRelationId(2238470);
        }
    }
}
