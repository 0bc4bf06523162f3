using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of the cyclic interrupt event of an OB, with the names of its attributes (see
    /// <see cref="ICyclicInterruptEventData"/>) and the relation from the controller target to its cyclic interrupt
    /// events. The meta model's numbers of these are not in this tree; these are free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class CyclicInterruptEventData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2239101);
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.CyclicInterruptEventData";

        /// <summary>The attribute that holds the cycle time.</summary>
        public const string CyclicTime = "CyclicTime";

        /// <summary>The attribute that holds the phase shift.</summary>
        public const string PhaseShift = "PhaseShift";

        public static class InRelations
        {
            public static readonly RelationId CyclicInterruptEvents = GeneratedCodeHelper.CreateRelationId(2239102);
        }
    }
}
