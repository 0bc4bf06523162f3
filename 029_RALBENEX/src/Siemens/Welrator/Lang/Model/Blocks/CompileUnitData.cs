using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of a compile unit (a network of a block) and its relations. The meta model's numbers of
    /// this type and of the debug information relation are not in this tree; these are free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class CompileUnitData
    {
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232390);
        public static readonly RelationId CompileUnitToDebugInformations = GeneratedCodeHelper.CreateRelationId(139390);
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.CompileUnitData";

        // The relations to the unit's comment texts, with the numbers the text type's copy (ProDiag.SpecificText) gives them.
        public static readonly RelationId CompileUnitComment = GeneratedCodeHelper.CreateRelationId(2236448);
        public static readonly RelationId ElementComments = GeneratedCodeHelper.CreateRelationId(2236446);

        public static class InRelations
        {
            public static readonly RelationId ElementComments2ParentCodeBlock = GeneratedCodeHelper.CreateRelationId(2236447);
        }
    }
}
