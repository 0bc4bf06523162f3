using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of the program information of a program blocks folder (see <see cref="IProgramInformationSourceData"/>: the task card settings), and the relation from the folder to it. The meta model's numbers of this type are not in this tree; these are free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class ProgramInformationSourceData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2242004);
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.ProgramInformationSourceData";

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent);
        }

        public static class InRelations
        {
            public static readonly RelationId FolderData2ProgramInformationSourceData = GeneratedCodeHelper.CreateRelationId(2242005);
        }
    }
}
