using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of the fingerprint container of a tag table, a child of the table. The meta model's number of the type is not in this tree; this one is free in it.
    /// </summary>
    public static class EAMTZTagTableFingerprintContainer
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2233406);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Blocks.EAMTZTagTableFingerprintContainer";

        /// <summary>The tag table the container belongs to.</summary>
        public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(2233407);

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }

        public static class InRelations
        {
            /// <summary>From the tag table to its fingerprint container.</summary>
            public static readonly RelationId EAMTZTagTableDataFingerprintContainer = GeneratedCodeHelper.CreateRelationId(2233408);
        }
    }
}
