using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of the synchronous cycle (isochronous) event of an OB (see <see cref="ISynchronousCycleEventData"/>) and the relation from the controller target to these events. The meta model's numbers of this type are not in this tree; these are free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class SynchronousCycleEventData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2242001);
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.SynchronousCycleEventData";

        public static class InRelations
        {
            public static readonly RelationId SynchronousCycleEvents = GeneratedCodeHelper.CreateRelationId(2242002);
        }
    }
}
