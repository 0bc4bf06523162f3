using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
/*
 * Base interface for members and member containers. Each member can be placed in a tree of members.
 */

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>Properties and methods shared by all block-interface members and containers.</summary>
    [PublicUse]
    public interface IMemberContainer : IMemberBase, IEnumerable<IMember>
    {
        // ------ Element navigation ----------

        /// <summary>Returns an interface to the children of this member.</summary>
        IMemberList Children { get; }

        /// <summary>An efficient way to query the number of children for this member.</summary>
        int ChildrenCount { get; }

        // ------ HierarchyRelations ----------

        /// <summary>Returns the parent member. Null if there is no parent.</summary>
        IMemberContainer Parent { get; }

        /// <summary>Returns the member used as a base of this container. Null if base does not exist.</summary>
        /// <remarks>Always returns null for sections.</remarks>
        IMember Base { get; }

        /// <summary>Returns true, if the member is a section.</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IsSection { get; }
    }
}
