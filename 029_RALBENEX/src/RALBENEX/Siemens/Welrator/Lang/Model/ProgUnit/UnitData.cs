using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.ProgUnit
{
    /// <summary>
    /// The type of a software unit of the offline model (its attributes are the general unit data). The meta
    /// model's number of the type is not in this tree; this one is free in it.
    /// </summary>
    public static class UnitData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232409);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.ProgUnit.UnitData";
        // The relations from a unit to the objects and the data blocks it references (054's software unit event filter
        // watches them); numbers after the type's, free in this tree.
        public static readonly RelationId References = GeneratedCodeHelper.CreateRelationId(2232410);
        public static readonly RelationId ReferencesDataBlock = GeneratedCodeHelper.CreateRelationId(2232411);
    }
}
