using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Siemens.Automation.OnlineAccess.OnlineInterface;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions.OAM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Tia.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam
{
    /// <summary>
    /// Represents the F-Block bound to a S7 connection.
    /// </summary>
    internal class OamBlockAccessPlc : OamBlockAccessBase
    {
        private readonly ISPS7Connection m_Sps7Connection;
        private bool m_Disposed;

        /// <summary>
        /// Indicates whether the F-System is in test mode.
        /// </summary>
        public override bool TestMode
        {
            get
            {
                // Each property access builds a new operand and reads the PLC again. Nothing is
                // cached, so two accesses can return different values.
                return OnlineOperandFactory.CreateTestmOnlineOperand(m_OamObject.Number, m_Sps7Connection).Read();
            }
        }

        /// <summary>
        /// Indicates whether deactivation of a F-System via the F-Block is allowed.
        /// </summary>
        public override bool IsDeactivationAllowed
        {
            get
            {
                return OnlineOperandFactory.CreateSafetyModeDeactivationAllowedOperand(m_OamObject.Number, m_Sps7Connection).Read();
            }
        }

        /// <summary>
        /// Gets the number of the control data block used by the CTRLDEV FB for a fast online controller parameterization.
        /// </summary>
        public override int FastestCtrl1Idb
        {
            get
            {
                return OnlineOperandFactory.CreateFastestCtrl1IdbOnlineOperand(m_OamObject.Number, m_Sps7Connection).Read();
            }
        }

        /// <summary>
        /// Deletes the OAM object on the device in case of an exisiting object.
        /// </summary>
        public override void DeleteSpecificObjectIfAvailable()
        {
            // With no OAM object there is nothing to delete and the call returns silently. A
            // non-zero device result becomes an F-online exception, not a connection exception.
            if (m_OamObject != null)
            {
                int result = GetOnlineBlocks(m_Sps7Connection).Delete(m_OamObject.Type, m_OamObject.Number, m_OamObject.Location);
                if (result != 0)
                {
                    throw new FOnlineOamException(result);
                }
            }
        }

        /// <summary>
        /// Returns the password retrieved from the given S7 connection.
        /// </summary>
        public override byte[] GetPassword()
        {
            // LazyVersion creates a new version operand on each access, so this issues its own
            // version read.
            return OnlineOperandFactory.CreatePasswordOnlineOperand(m_OamObject.Number, m_Sps7Connection, LazyVersion).Read();
        }

        public override Lazy<byte[]> GetLazyPassword(Lazy<int> lazyVersion = null)
        {
            // Without an explicit version this falls back to the block's own LazyVersion, which
            // starts a fresh version read. A caller can pass an already started version read so
            // both reads share it.
            return OnlineOperandFactory.CreatePasswordOnlineOperand(m_OamObject.Number, m_Sps7Connection, lazyVersion ?? LazyVersion).BeginRead();
        }

        /// <summary>
        /// Gets the F-block version used in the PLC.
        /// </summary>
        public override int Version
        {
            get
            {
                return OnlineOperandFactory.CreateVersionOnlineOperand(m_OamObject.Number, m_Sps7Connection).Read();
            }
        }

        /// <summary>
        /// Gets the F-block version used in the PLC.
        /// </summary>
        public override Lazy<int> LazyVersion
        {
            get
            {
                return OnlineOperandFactory.CreateVersionOnlineOperand(m_OamObject.Number, m_Sps7Connection).BeginRead();
            }
        }

        /// <summary>
        /// Indicates whether the F-System is in Q test mode.
        /// </summary>
        public override int QTestmode
        {
            get
            {
                return OnlineOperandFactory.CreateQTestModeOnlineOperand(m_OamObject.Number, m_Sps7Connection).Read();
            }
        }

        /// <summary>
        /// Returns the F-block signature used in the PLC.
        /// </summary>
        public override int Signature
        {
            get
            {
                return OnlineOperandFactory.CreateSignatureOnlineOperand(m_OamObject.Number, m_Sps7Connection).Read();
            }
        }

        /// <summary>
        /// Returns the F-block timestamp used in the PLC.
        /// </summary>
        public override DateTime Timestamp
        {
            get
            {
                return OnlineOperandFactory.CreateTimestampOnlineOperand(m_OamObject.Number, m_Sps7Connection).Read();
            }
        }

        /// <summary>
        /// Gets the F-CPU-prog.max.cycle time
        /// </summary>
        public override uint MaximumCyclicTime
        {
            get
            {
                return OnlineOperandFactory.CreateMaxCyclicTimeOnlineOperand(m_OamObject.Number, m_Sps7Connection).Read();
            }
        }

        /// <summary>
        /// Gets the F-MaxTimSFC
        /// </summary>
        public override uint MaxTimSfc
        {
            get
            {
                return OnlineOperandFactory.CreateMaxTimSfcOnlineOperand(m_OamObject.Number, m_Sps7Connection).Read();
            }
        }

        /// <summary>
        /// Gets the F-FDiff
        /// </summary>
        public override uint FDiff
        {
            get
            {
                return OnlineOperandFactory.CreateFDiffOnlineOperand(m_OamObject.Number, m_Sps7Connection).Read();
            }
        }

        private IFailsafeObjectFactory FailsafeObjectFactory { get; }

        private IOnlineOperandFactory OnlineOperandFactory { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OamBlockAccessPlc"/> class.
        /// </summary>
        /// <param name="oamBlock">The used OAM object.</param>
        /// <param name="sps7Connection">The online connection.</param>
        public OamBlockAccessPlc(IOamBlock oamBlock, ISPS7Connection sps7Connection, IFailsafeObjectFactory failsafeObjectFactory, IOnlineOperandFactory onlineOperandFactory)
            : base(oamBlock)
        {
            // No argument is checked here. A null connection surfaces only when the block
            // directory is used, through GetOnlineBlocks.
            m_Sps7Connection = sps7Connection;
            OnlineOperandFactory = onlineOperandFactory;
            FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <summary>
        /// Reads the operands required to determine whether it is possible to deactivate the F-System.
        /// </summary>
        /// <returns>An <see cref="IList{T}"/> containing the operands read.</returns>
        public override IList<object> ReadOperands4DeactivateSafetyMode()
        {
            return OnlineOperandFactory.CreateDeactivateSafetyModeOnlineOperands(m_OamObject.Number, m_Sps7Connection).Read();
        }

        /// <summary>
        /// Reads the operands required to change the F-System test mode.
        /// </summary>
        /// <returns>An <see cref="IList{T}"/> containing the operands read.</returns>
        public override IList<object> ReadOperands4TestMode()
        {
            // The test-mode operands are read as one set through a single operand.
            return OnlineOperandFactory.CreateTestmConsistentOnlineOperands(m_OamObject.Number, m_Sps7Connection).Read();
        }

        /// <summary>
        /// Changes the test mode to the specified value using the connection to the given CPU.
        /// </summary>
        /// <param name="value">New value for the test mode.</param>
        /// <returns>A value indicating whether the corresponding operand has been written successfully.</returns>
        public override bool WriteValueInTestMode(int value)
        {
            // The boolean comes straight from the operand write; a false result is not retried or
            // raised here.
            return OnlineOperandFactory.CreateTestModeOnlineOperand(m_OamObject.Number, m_Sps7Connection).Write(value);
        }

        public override IList<object> ReadOperands4ProgramValidation()
        {
            return OnlineOperandFactory.CreateProgramValidationOnlineOperands(m_OamObject.Number, m_Sps7Connection).Read();
        }

        /// <summary>
        /// This method refreshes the cached header of the F-Block.
        /// </summary>
        public override void RefreshCachedHeader()
        {
            // Unlike ReadHeader, this always reads, and m_OamObject is passed by ref so the read
            // can update or replace the cached object.
            int result = GetOnlineBlocks(m_Sps7Connection).Read(m_OamObject.Type, m_OamObject.Number, m_OamObject.Location,
                OamBlockReadFlags.ANW_PROGRAMM_DIREKT, ref m_OamObject);

            if (result != 0)
            {
                throw new S7OamConnectionException(result);
            }
        }

        /// <summary>
        /// This method tries to create a collection with all F-system information of the PLC.
        /// </summary>
        /// <param name="failsafeModuleDataInfos">A collection with information for all known F-systems within a plc.</param>
        /// <returns>True if the system information of the PLC is readable else false.</returns>
        public override bool TryGetFailsafeModuleDataInfos(out IEnumerable<IFailsafeModuledataInfo> failsafeModuleDataInfos)
        {
            // A module count of zero yields an empty list and still returns true. Read failures
            // are not turned into false; they propagate as exceptions.
            IList<IFailsafeModuledataInfo> list = new List<IFailsafeModuledataInfo>();
            var countFModules = OnlineOperandFactory.CreateBgInfoAnzOnlineOperand(m_OamObject.Number, m_Sps7Connection).Read();
            for (uint i = 0; i < countFModules; i++)
            {
                var firstPartOperand = OnlineOperandFactory.CreateModuleInfoFirstPart(m_OamObject.Number, m_Sps7Connection, i);
                var secondPartOperand = OnlineOperandFactory.CreateModuleInfoSecondPart(m_OamObject.Number, m_Sps7Connection, i);

                // Each module's values are the first part followed by the second part, and
                // SetOnlineValues receives them in that order. Both reads must yield int
                // sequences, or the casts throw.
                IList<int> moduleValues = ((IEnumerable<int>)firstPartOperand.Read()).Concat((IEnumerable<int>)secondPartOperand.Read()).ToList();
                var failsafeModuledataInfo = new FailsafeClassicModuledataInfo(FailsafeObjectFactory);
                failsafeModuledataInfo.SetOnlineValues(moduleValues);
                list.Add(failsafeModuledataInfo);
            }

            failsafeModuleDataInfos = list;
            return true;
        }

        /// <summary>
        /// Headers are read from the device only when something is missing. That means no header,
        /// no extended header, or a zero checksum on a block whose language is not BRIVOBEX. An BRIVOBEX
        /// block with a zero checksum keeps its cached headers, so a header that is already
        /// complete causes no online round trip.
        /// </summary>
        protected override void ReadHeader()
        {
            if (m_OamObject.Header == null || (m_OamObject.ExtHeader == null ||
                        (m_OamObject.Language != OamBlockLanguage.LAN_BRIVOBEX && m_OamObject.ExtHeader.CheckSum == 0)))
            {
                int result = GetOnlineBlocks(m_Sps7Connection).Read(m_OamObject.Type, m_OamObject.Number,
                    m_OamObject.Location, OamBlockReadFlags.AMF_HEADERS_DIREKT, ref m_OamObject);

                if (result != 0)
                {
                    throw new S7OamConnectionException(result);
                }
            }
        }

        /// <summary>
        /// Every block-directory access (delete, refresh, header read) goes through here. A null or
        /// not yet connected connection fails early with the fixed error code rather than a null
        /// reference.
        /// </summary>
        private IOamBlockDirectory GetOnlineBlocks(ISPS7Connection connection)
        {
            if (connection == null || connection.State != OamConnectionState.Connected)
            {
                throw new S7OamConnectionException(20766);
            }

            return connection.Blocks;
        }

        /// <summary>
        /// Releases all allocations in this instance.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public override Version GetEsVersion()
        {
            return null;
        }

        /// <summary>
        /// Only the disposed flag is set. The connection and factories are left untouched, and
        /// repeated calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing && !m_Disposed)
            {
                m_Disposed = true;
            }
        }
    }
}
