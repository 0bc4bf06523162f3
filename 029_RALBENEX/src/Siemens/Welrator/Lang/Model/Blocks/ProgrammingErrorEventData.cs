using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of the OB event data of programming error events, as the download tells the OB events apart. The meta
    /// model's number of the type is not in this tree; this one is free in it.
    /// </summary>
    public static class ProgrammingErrorEventData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232405);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Blocks.ProgrammingErrorEventData";

        public static class InRelations
        {
            // The code block's link to the event data, as the code block data names it.
            public static readonly RelationId ProgrammingErrorEvents = GeneratedCodeHelper.CreateRelationId(2236484);
        }
    }
}
