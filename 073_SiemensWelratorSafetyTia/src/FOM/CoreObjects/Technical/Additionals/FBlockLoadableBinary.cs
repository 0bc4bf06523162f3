/*
 * Wraps the loadable binary of a block and exposes its optimization, code and closed long constant
 * CRCs. The constructor casts the binary to IPlusLoadableCodeBlockBinary once, and each CRC access
 * then goes through PlusLoadableCodeBlockBinary, which throws when that cast gave null. Getters
 * report a stored 0 as 1, and setters drop 0 and 1, leaving the stored CRC as it was. Long
 * constants and their closed state come from derived classes.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.CoreObjects;
using Siemens.Welrator.Safety.Tia.Properties;
using Siemens.Welrator.Lang.BlockInterface.Final;

using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Workarounds;


namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// Class for containing CPU Loadable binaries
    /// </summary>
    internal abstract class FBlockLoadableBinary : FailsafeObjectBase, IFBlockLoadableBinary
    {
        /// <summary>
        /// Null when the block's binary is not of the Plus type, so the failure is put off until
        /// the first CRC access.
        /// </summary>
        private readonly IPlusLoadableCodeBlockBinary m_PlusLoadableCodeBlockBinary;

        public abstract byte[] Longconstants { get; }

        public abstract bool HasClosedLongConstants { get; }
        
        protected FBlockLoadableBinary(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory, IBlock block)
            : base(coreObject, failsafeObjectFactory)
        {
            m_PlusLoadableCodeBlockBinary = block.LoadableBinary as IPlusLoadableCodeBlockBinary;
        }

        ///<inheritdoc/>
        public UInt32 FailsafeOptiCrc
        {
            get { return CorrectForSignature(PlusLoadableCodeBlockBinary.CrcOpti); }
            set
            {
                // Values 0 and 1 are ignored, so the binary keeps its previous CrcOpti.
                if(value > 1)
                    PlusLoadableCodeBlockBinary.CrcOpti = value;
            }
        }

        protected IPlusLoadableCodeBlockBinary PlusLoadableCodeBlockBinary
        {
            get
            {
                if (m_PlusLoadableCodeBlockBinary == null)
                {
                    throw new InvalidOperationException("Plus Loadable code block binaries are not accessible for Classic CPU!");
                }

                return m_PlusLoadableCodeBlockBinary;
            }
        }

        ///<inheritdoc/>
        public UInt32 FailsafeCodeCrc
        {
            get { return CorrectForSignature(PlusLoadableCodeBlockBinary.CrcCode); }
            set
            {
                // Same filter as FailsafeOptiCrc: writing 0 or 1 leaves CrcCode unchanged.
                if (value > 1)
                    PlusLoadableCodeBlockBinary.CrcCode = value;
            }
        }

        /// <summary>
        /// Gets the CRC of the closed long constants.
        /// </summary>
        public UInt32 FailsafeClosedLongConstantsCrc
        {
            get { return CorrectForSignature(PlusLoadableCodeBlockBinary.CrcClosedImm); }
        }

        private UInt32 CorrectForSignature(UInt32 value)
        {
            // A stored 0 is read as 1. For example, 0 gives 1 and 0x5A gives 0x5A. All three CRC
            // getters pass through here.
            return value == 0 ? 1 : value;
        }
    }
}
