using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Contains the wiring target information for a member of the value supply group.
    /// </summary>
    public interface IWiringTarget
    {
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
        string Name { get; }

        /// <summary>
        /// Members that are wired to this target, each with its group index.
        /// </summary>
        IEnumerable<IMemberName> MemberNames { get; }

        /// <summary>
        /// Position of the target.
        /// </summary>
        int Position { get; }
    }
}
