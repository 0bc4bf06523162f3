using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.DataBags
{
    /// <summary>
    /// The base type of the data bags that extend blocks and compile units: the relation to the texts a data bag
    /// holds, with the number its derived types (StandardDataBlockDataBagData, StandardCompileUnitDataBagData) give it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class ExtensionDataBagBaseData
    {
        public static readonly RelationId DataBagCoreTexts = GeneratedCodeHelper.CreateRelationId(2238465);
    }
}
