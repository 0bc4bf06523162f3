using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of the OB event data of diagnostic error events, as the download tells the OB events apart. The meta
    /// model's number of the type is not in this tree; this one is free in it.
    /// </summary>
    public static class DiagnosticErrorEventData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232406);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Blocks.DiagnosticErrorEventData";

        public static class InRelations
        {
            // the controller target's link to its diagnostic error event data (the target aggregates it); the number is a free one.
            public static readonly RelationId ControllerTargetData2DiagnosticErrorEventData = GeneratedCodeHelper.CreateRelationId(2242101);
        }
    }
}
