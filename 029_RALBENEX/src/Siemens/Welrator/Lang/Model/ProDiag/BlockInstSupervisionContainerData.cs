using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.ProDiag
{
    /// <summary>
    /// The type of the supervision container of a block instance (a ProDiag object that uses the instance DB, not a DB itself). The meta model's number of the type is not in this tree; this one is free in it.
    /// </summary>
    public static class BlockInstSupervisionContainerData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2233401);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.ProDiag.BlockInstSupervisionContainerData";

        public static class InRelations
        {
            /// <summary>The relation from a supervised block instance to its container, beside UDTInstSupervisionContainerData's. The meta model's number is not in this tree; this one is free in it.</summary>
            public static readonly RelationId BlockInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(7743251);
        }
    }
}
