// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Model class ByCopyVersionObject, as the PLC
// languages name it: the model type of a library type's version kept as a copy, with its relations (the parts it shows,
// as a library object shows them, and the version before it).
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.CommonServices.Library.Model
{
    public static class ByCopyVersionObject
    {
        public static readonly string FullName = "Siemens.Automation.CommonServices.Library.Model.ByCopyVersionObject";

        public static readonly RelationId VisibleParts = CoreLibraryObject.VisibleParts;

        public static readonly RelationId VisiblePartInverse = CoreLibraryObject.VisiblePartInverse;

        /// <summary>The version this one was made from.</summary>
        public static readonly RelationId Previous = GeneratedCodeHelper.CreateRelationId(7743021);
    }
}
