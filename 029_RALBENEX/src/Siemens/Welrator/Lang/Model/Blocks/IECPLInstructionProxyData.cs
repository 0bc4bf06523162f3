using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of an instruction proxy in a program blocks folder: it stands for a library instruction
    /// (IsDerivedFrom), the blocks derived from it (DerivesTo) and the proxies it depends on (DependsOn).
    /// The meta model's numbers of the type and of its own relations are not in this tree; these are free
    /// in it. The inherited relations keep the numbers the other block types give them.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class IECPLInstructionProxyData
    {
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232401);
        public static readonly RelationId DependsOn = GeneratedCodeHelper.CreateRelationId(139401);
        public static readonly RelationId DependsOnInverse = GeneratedCodeHelper.CreateRelationId(139402);
        public static readonly RelationId InstructionToInstrProxyInverse = GeneratedCodeHelper.CreateRelationId(139403);
        public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
        public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData";

        public static class InRelations
        {
            public static readonly RelationId Folder2IECPLInstructionProxyData = GeneratedCodeHelper.CreateRelationId(139404);
        }
    }
}
