using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of a library type of the PLC languages (a block or data type kept in a library): its visible parts,
    /// the object its visible part belongs to and the library types it depends on. The meta model's numbers of the
    /// type and of its dependency relation are not in this tree; these are free in it. The visible part relations
    /// keep the numbers the other block types give them.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class IECPLLibraryTypeData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232404);
        public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);
        public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);
        public static readonly RelationId DependsOn = GeneratedCodeHelper.CreateRelationId(139405);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Blocks.IECPLLibraryTypeData";
    }
}
