using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of the synchronous cycle event of an OB and the relation from the controller target to its synchronous
    /// cycle events, as the download and the OB event infos tell the OB events apart. The meta model's numbers of these
    /// are not in this tree; these are free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class SynchronousCycleEventData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2239121);
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.SynchronousCycleEventData";

        public static class InRelations
        {
            public static readonly RelationId SynchronousCycleEvents = GeneratedCodeHelper.CreateRelationId(2239122);
        }
    }
}
