using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus
{
    /// <summary>
    /// Adds functionality to the interface.
    /// Offers state informations after an interface update operation <see cref="IInterfaceUpdate"/>.
    /// </summary>
    /// <see cref="IInterfaceUpdate"/>
    internal interface IInterfaceUpdateState : IInterfaceUpdate
    {
        /// <summary>
        /// Resets all state informations.
        /// </summary>
        void Reset();

        /// <summary>
        /// Gets a value indicating whether the interface update operation contained invalid user khp blocks.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if contains invalid user khp blocks; otherwise, <c>false</c>.
        /// </value>
        bool ContainsInvalidKhpBlocks { get; }

        /// <summary>
        /// Gets a value indicating whether the interface update operation contained invalid data blocks.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if contained invalid update data blocks; otherwise, <c>false</c>.
        /// </value>
        bool ContainsInvalidUpdateDataBlock { get; }

        /// <summary>
        /// Gets the invalid updated user khp blocks.
        /// </summary>
        /// <value>
        /// The invalid updated user khp blocks.
        /// </value>
        IEnumerable<IFCodeBlock> InvalidUpdatedUserKhpBlocks { get; }

        /// <summary>
        /// Gets the invalid updated data blocks.
        /// </summary>
        /// <value>
        /// The invalid updated data blocks.
        /// </value>
        IEnumerable<IFDataBlock> InvalidUpdatedDataBlocks { get; }
    }
}
