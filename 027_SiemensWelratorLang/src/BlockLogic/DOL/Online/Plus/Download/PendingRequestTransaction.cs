/*
 * Manages one download transaction on the client session. Create aborts any transaction still
 * held, builds a transaction object and starts it. That object's parameter array carries
 * work-memory sizes derived from the download items and, when the mode is known, an OPC UA server
 * restart flag. Abort and Commit both go through EndTransaction, which sends an asynchronous end
 * request through a PendingRequestEndTransaction from the manager and then drops the object.
 * GetTransactionObjectParameterValueOfSparseArray reads the restart slot back from the object it
 * holds.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities;
using Error = Siemens.Automation.OMSPlus.Managed.Error;
using Object = Siemens.Automation.OMSPlus.Managed.Object;
using ValueType = Siemens.Automation.OMSPlus.Managed.ValueType;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class PendingRequestTransaction
    {
        /// <summary>
        /// The class id used to create the transaction object. TransactionParameterAid is the
        /// attribute under which the parameter array is stored, and
        /// OpcUaServerRestartParameterIndex is the array slot that holds the restart flag.
        /// </summary>
        private const uint TransactionClassId = 1700;
        private const uint TransactionParameterAid = 1702;
        private const uint OpcUaServerRestartParameterIndex = 100;

        private PendingRequestManager m_PendingRequestManager;
        /// <summary>
        /// Non-null from a successful CreateTransactionObject until EndTransaction sends its end
        /// request.
        /// </summary>
        private Object m_TransactionObject;
        private Object m_ErrorResponse;

        public Object ErrorResponse
        {
            get { return m_ErrorResponse; }
        }

        public PendingRequestTransaction(PendingRequestManager pendingRequestManager)
        {
            m_PendingRequestManager = pendingRequestManager;
            m_TransactionObject = null;
        }

        /// <summary>
        /// This method creates a transaction and wait until the request is finished.
        /// </summary>
        /// Remarks: Only one transaction could be created in the same time.
        public Error Create()
        {
            Error error = new Error();

            int dummy = -1;

            // If another transaction is pending abort it first
            if (null != m_TransactionObject)
            {
                // The abort's Error is discarded, and Create builds the new object whatever it
                // was.
                Abort();
            }

            // Create new transaction object and start transaction
            error = CreateTransactionObject(ref m_TransactionObject);

            if (error.Failed)
            {
                return error;
            }

            // StartTransaction receives the fully configured object and reports its error response
            // through m_ErrorResponse.
            return m_PendingRequestManager.LoadContext.LoadConnection.ClientSession.StartTransaction(m_TransactionObject, ref dummy,
                ref m_ErrorResponse);
        }

        /// <summary>
        /// Aborts a transaction
        /// </summary>
        public Error Abort()
        {
            Error error = EndTransaction(false);

            return error;
        }

        /// <summary>
        /// Ends the transaction to commit all changes 
        /// </summary>
        public Error Commit()
        {
            return EndTransaction(true);
        }

        private Error EndTransaction(bool commit)
        {
            Error error = new Error();

            // Returns CompleteCode -100 without contacting the session when Create never ran or
            // the transaction has already been ended.
            if (null == m_TransactionObject)
            {
                // No transaction object present
                error.CompleteCode = -100;
                return error;
            }

            PendingRequestEndTransaction pendingRequestEndTransaction =
                m_PendingRequestManager.CreatePendingRequest<PendingRequestEndTransaction>();

            // On this path m_TransactionObject is kept, so a later Abort or Commit tries again.
            if (pendingRequestEndTransaction == null)
            {
                error.CompleteCode = -114;
                return error;
            }

            error = pendingRequestEndTransaction.InvokeRequest(commit);
            // Cleared whatever the invocation returned, so this instance never sends a second end
            // request for the same transaction.
            m_TransactionObject = null;
            return error;
        }

        /// <summary>
        /// Looks up the class by TransactionClassId, creates an instance, names it and gives it a
        /// temporary RID. It then stores a sparse UDINT array under TransactionParameterAid. Any
        /// failing step returns its Error at once.
        /// </summary>
        private Error CreateTransactionObject(ref Object transaction)
        {
            Class transactionClass = null;
            Error error = m_PendingRequestManager.LoadContext.LoadConnection.ClientSession
                .GetClassFromID(TransactionClassId, ref transactionClass);

            if (error.Failed)
            {
                return error;
            }

            error = transactionClass.CreateObject(ref transaction);

            if (error.Failed)
            {
                return error;
            }

            transaction.Name = "DLTransaction";
            transaction.SetRID(m_PendingRequestManager.LoadContext.LoadConnection.ClientSession.GetNextTemporyRID());

            var valueType = new ValueType(ScalarValueType.UDINT, ArrayValueType.SPARSEARRAY);

            // Both Values are disposed by the using block, including on each early return.
            using (Value tmpValue = new Value(), arrayValue = new Value())
            {
                error = arrayValue.SetEmptyArrayValue(valueType, 0);
                if (error.Failed)
                {
                    return error;
                }

                var wMSizes = GetWMSizes();

                // Indices 0 to n-1 take the sizes in the order WMSizes.Get returns them; three
                // sizes, for example, fill slots 0, 1 and 2.
                for (uint i = 0; i < wMSizes.Length; ++i)
                {
                    error = tmpValue.SetValue(wMSizes[i]);
                    if (error.Failed)
                    {
                        return error;
                    }

                    error = arrayValue.SetValue(i, tmpValue);
                    if (error.Failed)
                    {
                        return error;
                    }
                }

                OpcUaServerRestartModes restartMode = m_PendingRequestManager.LoadContext.LoadContextData.OpcUaServerRestartMode;
                // Unknown leaves the restart slot unset. RestartNecessary writes 1 and
                // NoRestartNecessary writes 0 at OpcUaServerRestartParameterIndex. Any other enum
                // value throws InvalidOperationException before the array is attached.
                switch (restartMode)
                {
                    case OpcUaServerRestartModes.Unknown:
                        //Do not set the transaction parameter.
                        break;

                    case OpcUaServerRestartModes.RestartNecessary:
                    
                    case OpcUaServerRestartModes.NoRestartNecessary:                        
                        var isRestartNecessary = restartMode == OpcUaServerRestartModes.NoRestartNecessary ? 0u : 1u;
                       
                        error = tmpValue.SetValue(isRestartNecessary);
                        
                        if (error.Failed)
                        {
                            return error;
                        }

                        error = arrayValue.SetValue(OpcUaServerRestartParameterIndex, tmpValue);
                        
                        if (error.Failed)
                        {
                            return error;
                        }
                        break;

                    default:
                        throw new InvalidOperationException(string.Format("Unexpected mode {0}!", restartMode));
                }

                // The array is attached only after all slots are written, and it is attached even
                // when no sizes were added.
                error = transaction.SetVariable(new Aid(TransactionParameterAid), arrayValue);
                if (error.Failed)
                {
                    return error;
                }
            }

            return error;
        }

        /// <summary>
        /// Collects the work-memory figures for the transaction. New content comes from offline
        /// blocks that are being downloaded or overwritten. Removed content comes from the sizes
        /// the online model records for blocks that are being deleted or replaced. WMSizes
        /// accumulates both kinds and Get turns them into the flat uint array.
        /// </summary>
        private uint[] GetWMSizes()
        {
            // The flag is true only when the low-latency working memory value is above zero.
            var wmSizes = new WMSizes(m_PendingRequestManager.LoadContext.LoadContextData.MddServiceEdit.IecplLowLatencyWorkingMemory > 0);

            var blocks = m_PendingRequestManager.LoadContext.LoadContextData.DownloadItems.Values
                .Where(block => block is PlusLoadContextData.PlusDownloadBlock);

            // Only blocks being overwritten with data or body, or newly downloaded, contribute
            // download-side sizes.
            var overwriteWTBlocks = blocks.Where(block => block.Action == PlusDownloadAction.OverwriteWithData
                                                          || block.Action == PlusDownloadAction.OverwriteWithBody
                                                          || block.Action == PlusDownloadAction.Download);

            foreach (var block in overwriteWTBlocks)
            {
                // A block without an OnlineRid, without an offline object or without block
                // business logic contributes nothing.
                var onlineRid = block.Id as OnlineRid;
                if (null == onlineRid)
                {
                    continue;
                }

                var coreObject = m_PendingRequestManager.LoadContext.LoadContextData.OfflineModel.GetOfflineObject(onlineRid);

                if (null == coreObject)
                {
                    continue;
                }

                var blockObj = coreObject.GetBusinessLogic("PlcLanguages.BlockLogic.BlockService") as IBlock;
                if (null == blockObj)
                {
                    continue;
                }

                var workMemLength = blockObj.GetWorkMemoryLength();
                // A negative length is clamped before the unsigned cast, so -1 counts as 0 instead
                // of wrapping to a huge value.
                if (workMemLength < 0)
                {
                    workMemLength = 0;
                }

                var wmSize = new WorkMemorySize();
                wmSize.BlockWorkMemorySize = (uint) workMemLength;
                var gblSourceData = coreObject.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
                // Low-latency only when general block source data exists and its ResourceHandling
                // has the LL flag.
                wmSize.IsLowLatencyMemory = gblSourceData != null &&
                                   gblSourceData.ResourceHandling.HasFlag(ResourceType.LL);

                // FB, OB and HWS blocks count as code and DB blocks as data; any other block type
                // is skipped.
                switch (blockObj.Blocktype)
                {
                    case BlockClass.FB_BLOCK:
                    case BlockClass.OB_BLOCK:
                    case BlockClass.HWS_BLOCK:
                        wmSizes.AddDownloadCodeWMSizeToArray(wmSize);
                        break;
                    
                    
                    case BlockClass.DB_BLOCK:
                        wmSizes.AddDownloadDataWMSizeToArray(wmSize);
                       break;
                    default:
                        break;
                }
            }

            // OverwriteWithBody and Download appear in both queries, so such a block counts once
            // as new content and once as removed online content. OverwriteWithData counts only on
            // the download side.
            var deleteBlocks = m_PendingRequestManager.LoadContext.LoadContextData.DownloadItems.Values
                .Where(block => block is PlusLoadContextData.PlusDownloadBlock
                                   && (block.Action == PlusDownloadAction.Delete
                                       || block.Action == PlusDownloadAction.OverwriteWithBody
                                       || block.Action == PlusDownloadAction.Download));

            foreach (var block in deleteBlocks)
            {
                var onlineRid = block.Id as OnlineRid;
                if (null == onlineRid)
                {
                    continue;
                }

                WorkMemorySize wmSize;
                // The code map is checked first, and a rid found in neither online map adds
                // nothing.
                if (m_PendingRequestManager.LoadContext.LoadContextData.OnlineModel.WMSizesCode
                    .TryGetValue(onlineRid, out wmSize))
                {
                    wmSizes.AddDeleteCodeWMSizeToArray(wmSize);
                }
                else if (m_PendingRequestManager.LoadContext.LoadContextData.OnlineModel.WMSizesData
                    .TryGetValue(onlineRid, out wmSize))
                {
                    wmSizes.AddDeleteDataWMSizeToArray(wmSize);
                }
            }

            return wmSizes.Get();
        }

        /// <summary>
        /// Returns null when no transaction object exists, so callers can tell that case apart from
        /// a failed read. Otherwise it reads the stored array and returns the result of fetching
        /// the slot at OpcUaServerRestartParameterIndex into value.
        /// </summary>
        internal Error? GetTransactionObjectParameterValueOfSparseArray(int index, ref Value value)
        {
            if (null == m_TransactionObject)
                return null;

            using (var val = new Automation.OMSPlus.Managed.Value())
            {
                Error error = m_TransactionObject.GetVariable(new Aid(TransactionParameterAid), val);
                if (error.Failed)
                {
                    return error;
                }

                return val.GetValue(OpcUaServerRestartParameterIndex, ref value);
            }
        }
    }
}
