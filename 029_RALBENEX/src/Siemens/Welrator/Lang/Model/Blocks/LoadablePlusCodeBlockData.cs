using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of the loadable binaries of a code block and the relations to the loadables that depend
    /// on them, one per target: PLC, simulation and virtual PLC. The meta model's numbers of these are not
    /// in this tree; these are free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class LoadablePlusCodeBlockData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232391);
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.LoadablePlusCodeBlockData";
        public static readonly RelationId ToPLC = GeneratedCodeHelper.CreateRelationId(139391);
        public static readonly RelationId ToSimulation = GeneratedCodeHelper.CreateRelationId(139392);
        public static readonly RelationId ToVPlc = GeneratedCodeHelper.CreateRelationId(139393);
    }
}
