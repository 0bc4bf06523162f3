using System;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    /// <summary>
    /// CompileInterface for a block.
    /// This CompileInterface is not synchronized.
    /// Accessible as private member of CompileInterfaceDatabase. Not to be accessed by outside directly!
    /// </summary>
    internal class CompileInterface : EditableCompileInterfaceBase, ICompileInterface
    {
        #region Fields

        private readonly ICompileInterfaceUpdateNumberData m_UpdateData;

        #endregion Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="CompileInterface"/> class.
        /// </summary>
        public CompileInterface(IOfflineBlockBase block,
                                ICompileInterfaceMemberCreatorInternal memberCreator,
                                ICompileInterfaceUpdateNumberData updateData,
                                IPlainCodedVariableConventions codedVariableConventions)
            : base(memberCreator, block.BlockInterface, codedVariableConventions)
        {
            // The base constructor has already read block.BlockInterface, so a null block throws
            // NullReferenceException there first and this check is never reached.
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }
            if (updateData == null)
            {
                throw new ArgumentNullException(nameof(updateData));
            }

            Block = block;
            // Held so CompileInterfaceUpdateNumber reads the shared counter live instead of a copy
            // taken at construction.
            m_UpdateData = updateData;
        }

        #region ICompileInterface

        /// <summary>
        /// Gets the block.
        /// </summary>
        /// <returns>Block</returns>
        public IOfflineBlockBase Block { get; }

        /// <summary>
        /// Gets the compile interface update number. This number will be changed after a compile interface update.
        /// </summary>
        /// <returns>Compile interface update number.</returns>
        public long CompileInterfaceUpdateNumber => m_UpdateData.CompileInterfaceUpdateNumber;

        #endregion ICompileInterface
    }
}
