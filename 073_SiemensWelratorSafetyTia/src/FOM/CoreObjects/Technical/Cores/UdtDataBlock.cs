/*
 * Wraps a standard data block whose layout comes from a user data type and hands out that type
 * through the injected resolver. The type is looked up again on every read of Udt rather than
 * stored.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Model;
using FOM = Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class UdtDataBlock : StandardBlock, IUdtDataBlock
    {
        private readonly IDataBlockUdtResolver m_UdtResolver;

        public UdtDataBlock(ICoreObject iecplBlock, BlockData blockData, IDataBlockUdtResolver udtResolver)
          : base(iecplBlock, blockData)
        {
            if (udtResolver == null)
                throw new ArgumentNullException(nameof(udtResolver));
            m_UdtResolver = udtResolver;
        }

        /// <summary>
        /// Direct cast of the base block; it throws InvalidCastException if the block is not a data
        /// block.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.BlockLogic.IDataBlock DataBlock
        {
            get
            {
                return (Siemens.Welrator.PlcLanguages.BlockLogic.IDataBlock)Block;
            }
        }

        public IUdt Udt
        {
            get
            {
                CheckForIsValid();
                IUdt udt;
                // A data block without a resolvable user data type throws
                // InvalidOperationException instead of returning null.
                if (!m_UdtResolver.TryGetUdtForDb(DataBlock, out udt))
                    throw new InvalidOperationException("This db has no FUdt!");
                return udt;
            }
        }
    }
}
