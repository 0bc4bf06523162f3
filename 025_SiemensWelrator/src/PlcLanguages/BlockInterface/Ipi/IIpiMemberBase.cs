using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.IPI.BL._Implementation.IpiMemberAccess;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
    /// <summary>
    /// Access to common properties of all members (IpiMember and IpiRoot) of the IPI.
    /// </summary>
    internal interface IIpiMemberBase : IEnumerable<IpiMember>, IServiceProvider
    {
        /// <summary>
        /// Plain member name, unlike QuotedName, which may contain characters not allowed in a
        /// plain name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets access to child-members
        /// </summary>
        IpiMemberContainerBase Children { get; }

        /// <summary>
        /// Gets access to the parent member.
        /// </summary>
        IpiMemberBase Parent { get; }


        /// <summary>
        /// Handle to the serialized member data behind this member; see IIpiMemberView.
        /// </summary>
        IpiMemberView IpiMemberView { get; }

        /// <summary>
        /// Gets the quoted name.
        /// </summary>
        /// <value>The quoted name.</value>
        /// <remarks>The difference between quoted and not quoted name is that you can use characters in a quoted name which would be not usable in not quoted names.</remarks>
        string QuotedName { get; }
    }

    /// <summary>
    /// A memberHandle across the serializer-binding.
    /// This once was used to handle dynamic bindings to the IPI xml-Dom-Tree.
    /// </summary>
    public interface IIpiMemberView
    {
        /// <summary>
        /// Gets a value indicating whether the proxy supports typesafe member addressing.
        /// </summary>
        /// <value>
        /// 	<see langword="true"/> if [supports type safe addressing]; otherwise, <see langword="false"/>.
        /// </value>
        bool SupportsTypeSafeAddressing { get; }

        /// <summary>
        /// Updates the instances working context to an external interface definition.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <param name="instanceProxy">The instance proxy.</param>
        void UpdateWorkingContext(IWorkingContext workingContext, Siemens.Welrator.Lang.IPI.File.BL.IIpiInstanceProxy instanceProxy);

        /// <summary>
        /// Supports instance copy and blockRenaming.
        /// </summary>
        void UpdateName(string blockName);

        /// <summary>
        /// Supports instance copy and blockRenaming.
        /// </summary>
        /// <param name="blockNumber">The block number.</param>
        void UpdateBlockNumber(int blockNumber);

        /// <summary>
        /// Loads the members xml-fragment.
        /// </summary>
        void LoadMember();
        /// <summary>
        /// Refreshes the comments from the member data; the flag controls whether comments set
        /// directly on the member are included as well.
        /// </summary>
        void UpdateComments(bool includeMemberDirectComments);
    }
}
