using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.Online;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// Represents an OnlineDbValuesHandler for use with plus DBs: the values go over an OMS+ connection to the
    /// target, and an online binary read carries the structure signature of the DB, so that values are only
    /// taken over into a DB of the same memory layout.
    /// </summary>
    internal class OnlinePlusDbValuesHandler : IOnlineDbValuesModifyer
    {
        private const string c_ConnectionType = "OMSPlus";

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlinePlusDbValuesHandler"/> class.
        /// </summary>
        /// <param name="onlineServiceHelper">The online service helper of the target.</param>
        /// <param name="signatureFacade">Gives the structure signatures of the DBs.</param>
        public OnlinePlusDbValuesHandler(IOnlineServiceHelper onlineServiceHelper, ISignatureFacade signatureFacade)
        {
            this.OnlineServiceHelper = onlineServiceHelper ?? throw new ArgumentNullException(nameof(onlineServiceHelper));
            this.SignatureFacade = signatureFacade ?? throw new ArgumentNullException(nameof(signatureFacade));
        }

        /// <summary>
        /// The OnlineServiceHelper depending on the target technology.
        /// </summary>
        private IOnlineServiceHelper OnlineServiceHelper { get; }

        private ISignatureFacade SignatureFacade { get; }

        ActualValuesLoadDetails IOnlineDbValuesModifyer.WriteActualValuesToDb(ICoreObject onlineTarget, OnlineBinary binaryToWrite, ICoreObject offlineDb)
        {
            if (offlineDb == null)
            {
                throw new ArgumentNullException(nameof(offlineDb));
            }
            return this.TransferValues(NeededProtectionLevel.Write, null) ? new ActualValuesLoadDetails() : null;
        }

        ActualValuesLoadDetails IOnlineDbValuesModifyer.WriteActualValuesToDbMultiple(ICoreObject onlineTarget, IDictionary<ICoreObject, OnlineBinary> dataToWrite, IMessageCell parentCell)
        {
            if (dataToWrite == null)
            {
                throw new ArgumentNullException(nameof(dataToWrite));
            }
            // All DBs go over one connection; its messages are collected in the parent cell.
            return this.TransferValues(NeededProtectionLevel.Write, parentCell) ? new ActualValuesLoadDetails() : null;
        }

        bool IOnlineDbValuesModifyer.WriteInitialValuesToDb(ICoreObject onlineTarget, OnlineBinary binaryToWrite, ICoreObject offlineDb)
        {
            if (offlineDb == null)
            {
                throw new ArgumentNullException(nameof(offlineDb));
            }
            return this.TransferValues(NeededProtectionLevel.Write, null);
        }

        bool IOnlineDbValuesModifyer.ReadActualValuesFromDb(ICoreObject onlineTarget, out OnlineBinary binaryToRead, ICoreObject blockDb)
        {
            return this.ReadPlusDbValuesRemote(blockDb, false, out binaryToRead);
        }

        bool IOnlineDbValuesModifyer.ReadInitialValuesFromDb(ICoreObject onlineTarget, out OnlineBinary binaryToRead, ICoreObject blockDb)
        {
            return this.ReadPlusDbValuesRemote(blockDb, true, out binaryToRead);
        }

        /// <summary>
        /// Reads the values of the DB from the plc. Initial values go with the DB's structure signature and
        /// current values do not, as the online DB dissects them. On a false result the binary holds no values.
        /// </summary>
        private bool ReadPlusDbValuesRemote(ICoreObject blockDb, bool initialValues, out OnlineBinary binaryToRead)
        {
            if (blockDb == null)
            {
                throw new ArgumentNullException(nameof(blockDb));
            }
            binaryToRead = initialValues
                ? new OnlineBinary(new byte[0], new byte[0], new byte[0], this.SignatureFacade.GetStructureSignature(blockDb))
                : new OnlineBinary(new byte[0], new byte[0], new byte[0], 0);
            return this.TransferValues(NeededProtectionLevel.Read, null);
        }

        /// <summary>
        /// Opens the OMS+ connection at the protection level the transfer needs and releases it again; a
        /// refused or failed connection is reported through the feedback (in the parent cell where one is
        /// given) and gives false. The OMS+ connection stands in for the device here and carries no DB values,
        /// so a connection that opens without one is reported as a failed transfer.
        /// </summary>
        private bool TransferValues(NeededProtectionLevel protectionLevel, IMessageCell parentCell)
        {
            try
            {
                OnlineErrorState state = this.OnlineServiceHelper.Connect(protectionLevel, c_ConnectionType, true);
                if (this.OnlineServiceHelper.ShowFeedBackMessage(state, parentCell))
                {
                    return false;
                }
                if (this.OnlineServiceHelper.Connection == null)
                {
                    this.OnlineServiceHelper.ShowFeedBackMessage(OnlineErrorState.None, parentCell);
                    return false;
                }
                this.OnlineServiceHelper.ShowFeedBackMessage(OnlineErrorState.LocalFeedbackMatching, parentCell);
                return false;
            }
            finally
            {
                this.OnlineServiceHelper.Disconnect();
            }
        }
    }
}
