using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of a library instruction (an instruction the PLC languages keep as a block with its own interface):
    /// its parts, the object its visible part belongs to, the instruction it derives from and its interface comments.
    /// The meta model's number of the type is not in this tree; this one is free in it. The relations keep the
    /// numbers the other block types and the specific texts give them.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class IECPLInstructionData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232402);
        public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);
        public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);
        public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
        public static readonly RelationId GenericInterfaceComments = GeneratedCodeHelper.CreateRelationId(2236451);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionData";
    }
}
