// Stands in for the host framework's Siemens.Automation.ObjectFrame class CoreLibraryObject, as the PLC languages name it:
// the relations of a library object (the parts it shows, the object a part is shown by, its incoming relations).
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.ObjectFrame
{
    public static class CoreLibraryObject
    {
        public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(7743016);

        public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(7743017);

        /// <summary>The incoming relations of a library object, as 060 names them: the parts that show it.</summary>
        public static class InRelations
        {
            public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(7743018);
        }
    }
}
