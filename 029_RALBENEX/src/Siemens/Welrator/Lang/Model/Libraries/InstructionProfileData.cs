using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Libraries
{
    /// <summary>
    /// The type of an instruction profile (the instructions and versions a PLC program may use), kept below the common
    /// data folder of a project. The meta model's numbers of the type and its relation are not in this tree; these are
    /// free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class InstructionProfileData
    {
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, (ICreateParams)null);
        }

        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2233510);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Libraries.InstructionProfileData";

        public static class InRelations
        {
            /// <summary>The relation by which the common data folder holds its instruction profiles.</summary>
            public static readonly RelationId FolderData2InstructionProfileData = GeneratedCodeHelper.CreateRelationId(2233511);
        }
    }
}
