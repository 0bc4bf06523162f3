using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.DataBags
{
    /// <summary>
    /// The base of the data block extension data bags: the relation from the data block to its data bags, with the number
    /// StandardDataBlockDataBagData gives it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class DataBlockDataBagBaseData
    {
        public static class InRelations
        {
            public static readonly RelationId DataBlockExtensionDataBags = GeneratedCodeHelper.CreateRelationId(2238472);
        }
    }
}
