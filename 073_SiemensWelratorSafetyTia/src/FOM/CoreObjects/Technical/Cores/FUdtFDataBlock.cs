/*
 * Extends FDataBlock with access to the UDT that the injected resolver associates with the wrapped
 * DataBlock. HasFUdt asks the resolver directly without running the validity check. FUdt checks
 * validity first and turns a failed TryGetUdtForDb into an InvalidOperationException, so callers
 * should test HasFUdt before reading FUdt.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using FDataBlock = global::Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Blocks.Cores.FDataBlock;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class FUdtFDataBlock : FDataBlock, IFUdtFDataBlock
    {
        private readonly IDataBlockUdtResolver m_UdtResolver;
        public FUdtFDataBlock(ICoreObject iecplBlock, BlockData blockData, IDataBlockUdtResolver udtResolver) : base(iecplBlock, blockData)
        {
            m_UdtResolver = udtResolver;
        }

        /// <inheritdoc />
        public bool HasFUdt => m_UdtResolver.IsUdtForDb(DataBlock);

        /// <inheritdoc />
        public IUdt FUdt
        {
            get
            {
                CheckForIsValid();
                if (!m_UdtResolver.TryGetUdtForDb(DataBlock, out IUdt fudt))
                {
                    throw new InvalidOperationException("This db has no FUdt!");
                }

                return fudt;
            }
        }


    }
}
