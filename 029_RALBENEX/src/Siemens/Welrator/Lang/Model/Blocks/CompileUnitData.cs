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
    }
}
