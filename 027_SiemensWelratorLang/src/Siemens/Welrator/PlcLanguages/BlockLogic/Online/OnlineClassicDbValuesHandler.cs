using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// Represents an OnlineDbValuesHandler for use with classic (V1-V3) DBs
    /// </summary>
    internal class OnlineClassicDbValuesHandler : IOnlineDbValuesModifyer
    {
        /// <summary>
        /// The OnlineServiceHelper depending on the target technology.
        /// </summary>
        private IOnlineServiceHelper OnlineServiceHelper { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineClassicDbValuesHandler"/> class.
        /// </summary>
        /// <param name="onlineServiceHelper">
        /// The online Service Helper object
        /// </param>
        public OnlineClassicDbValuesHandler(IOnlineServiceHelper onlineServiceHelper)
        {
            this.OnlineServiceHelper = onlineServiceHelper;
        }

        /// <summary>
        /// Classic DBs are read-only here; every write entry point throws NotSupportedException, so
        /// callers must route writes elsewhere.
        /// </summary>
        ActualValuesLoadDetails IOnlineDbValuesModifyer.WriteActualValuesToDb(ICoreObject onlineTarget, OnlineBinary binaryToWrite, ICoreObject offlineDb)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Initial values cannot be written either; this always throws instead of returning false.
        /// </summary>
        bool IOnlineDbValuesModifyer.WriteInitialValuesToDb(ICoreObject onlineTarget, OnlineBinary binaryToWrite, ICoreObject offlineDb)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Requests the transfer from PLC to programming device of original or instance DB values and writes the values into the commissioning DB
        /// </summary>
        /// <param name="onlineTarget">the online target where the block exists</param>
        /// <param name="dataToWrite">online binary loaded in PG and instance db's offline value</param>
        /// <param name="parentCell">for special logging feature with cell messages (e.g.: message involving a target and a src with both errors and warnings) - optional parameter</param>
        ActualValuesLoadDetails IOnlineDbValuesModifyer.WriteActualValuesToDbMultiple(ICoreObject onlineTarget, IDictionary<ICoreObject, OnlineBinary> dataToWrite, IMessageCell parentCell)
        {
            // Multiple-DB writes are not supported for classic DBs; this throws rather than
            // returning load details.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads the the actual values of the classic DB from the plc, given by the target.
        /// </summary>
        /// <param name="onlineTarget">The online target.</param>
        /// <param name="binaryToRead">Fills the OnlineBinary object that stores the actual/initial values from plc.</param>
        /// <param name="blockDb">The block db.</param>
        /// <returns>returns true if successful, else false</returns>
        bool IOnlineDbValuesModifyer.ReadActualValuesFromDb(ICoreObject onlineTarget, out Siemens.Welrator.PlcLanguages.BlockLogic.OnlineBinary binaryToRead, ICoreObject blockDb)
        {
            return ReadClassicDbValuesRemote(onlineTarget, blockDb, out binaryToRead);
        }

        /// <summary>
        /// Reads the the initial values of the classic db from the plc, given by the target.
        /// </summary>
        /// <param name="onlineTarget">The online target.</param>
        /// <param name="binaryToRead">Fills the OnlineBinary object that stores the actual/initial values from plc.</param>
        /// <param name="blockDb">The block db that should be read from plc.</param>
        /// <remarks>
        /// For classic DB initial and actual values are the same, because processor does not supply their
        /// initial values
        /// </remarks>
        /// <returns>returns true if successful, else false</returns>
        bool IOnlineDbValuesModifyer.ReadInitialValuesFromDb(ICoreObject onlineTarget, out Siemens.Welrator.PlcLanguages.BlockLogic.OnlineBinary binaryToRead, ICoreObject blockDb)
        {
            // Initial and actual values come from the same read, so both interface methods return
            // identical binaries for the same DB.
            return ReadClassicDbValuesRemote(onlineTarget, blockDb, out binaryToRead);
        }

        /// <summary>
        /// Reads the values from plc.
        /// </summary>
        /// <param name="onlineTarget">The online target.</param>
        /// <param name="blockDb">The block db.</param>
        /// <param name="binaryToRead">Fills the OnlineBinary object that stores the actual/initial values from plc.</param>
        /// <returns>returns true if successful, else false</returns>
        private bool ReadClassicDbValuesRemote(ICoreObject onlineTarget, ICoreObject blockDb, out Siemens.Welrator.PlcLanguages.BlockLogic.OnlineBinary binaryToRead)
        {
            // Base type and ext data stay empty for the whole read; only headerCode is replaced
            // with the block's code bytes.
            var baseType = new byte[0];
            var extData = new byte[0];
            var headerCode = new byte[0];

            try
            {
                // The out parameter is set before any early return, so callers on a false result
                // still get an empty binary with a zero timestamp instead of an unassigned value.
                binaryToRead = new Siemens.Welrator.PlcLanguages.BlockLogic.OnlineBinary(baseType, extData, headerCode, 0);
                // Connect requests the Read protection level, since this path only reads.
                OnlineErrorState state = this.OnlineServiceHelper.Connect(NeededProtectionLevel.Read, "SPS7", true);

                // ShowFeedBackMessage returns true for any state other than Ok, after logging it
                // when a feedback context exists; the finally block still disconnects.
                if (this.OnlineServiceHelper.ShowFeedBackMessage(state))
                {
                    return false;
                }

                // The cast assumes the helper opened an "SPS7" connection; a different connection
                // type raises InvalidCastException, which escapes after the finally block runs.
                var blockCollection = ((ISPS7Connection)this.OnlineServiceHelper.Connection).Blocks;
                if (blockCollection == null)
                {
                    // OnlineErrorState.None is not Ok, so this logs the generic online failure
                    // message.
                    this.OnlineServiceHelper.ShowFeedBackMessage(OnlineErrorState.None);
                    return false;
                }

                var iecplObject = IecplUtilities.GetIECPLObject(blockDb);
                IOnlineClassicReader reader = (IOnlineClassicReader)OnlineReaderFactory.GetOnlineReader(onlineTarget);
                // A reader that is not a classic reader throws on the cast above; a null reader
                // yields a null result, and both null and any nonzero code are treated as failure.
                int? returnValue = reader?.ReadBlock(blockCollection, iecplObject.Blocktype, iecplObject.Number);
                if (returnValue == null || returnValue.Value != 0) // 0 == PLC_Plugin->ASOM_RET_OK in IECPL
                {
                    this.OnlineServiceHelper.ShowFeedBackMessage(OnlineErrorState.LocalFeedbackMatching);
                    return false;
                }

                // The block was just read into blockCollection; the filter below picks that one
                // block out by type and number.
                IBlockFilterCollection filterCollection = blockCollection.CreateBlockFilterCollection();
                if (filterCollection == null)
                {
                    this.OnlineServiceHelper.ShowFeedBackMessage(OnlineErrorState.LocalFeedbackMatching);
                    return false;
                }

                // Lower and upper number bounds are the same, so the filter matches exactly one
                // block number.
                IBlockFilter filter = filterCollection.CreateFilter(iecplObject.Blocktype.ToOamBlockType(), iecplObject.Number, iecplObject.Number);
                if (filter == null)
                {
                    this.OnlineServiceHelper.ShowFeedBackMessage(OnlineErrorState.LocalFeedbackMatching);
                    return false;
                }

                filterCollection.Add(filter);
                var filterResult = blockCollection.Filter(filterCollection, OamFilterFlags.AssumeUnloadable);
                // Anything other than exactly one match, zero or several, is reported as a
                // failure.
                if (filterResult == null || filterResult.Count != 1)
                {
                    this.OnlineServiceHelper.ShowFeedBackMessage(OnlineErrorState.LocalFeedbackMatching);
                    return false;
                }

                IOamBlock block = filterResult[0];
                // headerCode is sized to the code length from the block header; the copy below
                // assumes LoadableBinary holds at least 78 plus that many bytes, otherwise
                // Array.Copy throws.
                headerCode = new byte[block.Header.CodeLength]; // Classic DB have no ext data, so store loadable binary here

                // The second header timestamp becomes the binary's timestamp, stored below as
                // DateTime ticks.
                DateTime timeStamp = TimestampConverter.ClassicTimeToDateTime(block.Header.Timestamp2, false);

                // Skip the DB header, it is the first 78 bytes of loadable object
                System.Array.Copy(block.LoadableBinary, 78, headerCode, 0, block.Header.CodeLength);

                // The binary is rebuilt rather than changed, so only a complete read replaces the
                // empty placeholder.
                binaryToRead = new Siemens.Welrator.PlcLanguages.BlockLogic.OnlineBinary(baseType, extData, headerCode, (ulong)timeStamp.Ticks);
            }
            finally
            {
                // Runs on every path, including early returns and exceptions, so the connection
                // opened above is always released.
                this.OnlineServiceHelper.Disconnect();
            }

            return true;
        }
    }
}
