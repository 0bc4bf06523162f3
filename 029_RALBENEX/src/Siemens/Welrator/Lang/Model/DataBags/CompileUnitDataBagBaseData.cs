using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.DataBags
{
    /// <summary>
    /// The base of the compile unit extension data bags: the relation from the compile unit to its data bags, with the number
    /// StandardCompileUnitDataBagData gives it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class CompileUnitDataBagBaseData
    {
        public static class InRelations
        {
            public static readonly RelationId CompileUnitExtensionDataBags = GeneratedCodeHelper.CreateRelationId(2238468);
        }
    }
}
