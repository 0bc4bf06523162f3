using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainServices.StructureProvider;
using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Common.BlockInterface;

namespace Siemens.Welrator.Lang.Common.BlockInterface
{
    /// <summary>
    /// This interface has to be implemented by all elements which want to get informations about the changes of the
    /// Block Interface
    /// </summary>
    [PublicUse]
    public interface IBlockInterfaceNotificationChanges :
        IServiceProvider
    {
        /// <summary>
        /// Gets the member item
        /// </summary>
        IStructureItem Member { get; }

        /// <summary>
        /// Gets or sets the change types
        /// </summary>
        BlockInterfaceNotificationChangeTypes ChangeTypes { get; set; }

        /// <summary>
        /// Gets the structure provider id
        /// </summary>
        MemberStructureData.MSDMemberId StructureProviderId { get; }

        /// <summary>
        /// Gets the root
        /// </summary>
        ICoreObject Root { get; }
    }
}
