/*
 * Finds address idents whose stored constant value disagrees with the value derived from their
 * storage ident, and either logs each mismatch or rewrites the offsets. Check and Repair both go
 * through CheckOrRepair, which may first skip the whole context block and then asks
 * GetAddressesWithWrongOffsets for a map from each mismatching Address to its expected constant
 * value. In check mode that map feeds LogInconsistency and the result is false. In repair mode
 * RepairWrongOffsets updates each address inside the single transaction opened by Repair, marks
 * the context object for recompilation and logs the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    /// <summary>
    /// Checks / repairs address idents for valid offset and valid bitSize values.
    /// </summary>
    internal class CheckRepairAddressOffset
    {
        /// <summary>
        /// Source of the address idents, their storage idents, the external context object and the
        /// transaction used by Repair.
        /// </summary>
        private readonly IIdentManager m_IdentManager;
        
        /// <summary> Used for logging </summary>
        private readonly IIdentManagerConsistencyLogger m_IMConsistencyLogger;

        /// <summary> Initializes a new instance of the CheckRepairAddressOffset class. </summary>
        /// <param name="identManager">Ident Manager instance.</param>
        /// <param name="baseLogger">IModel Consistency Logging instance</param>
        internal CheckRepairAddressOffset(IIdentManager identManager, IIdentManagerConsistencyLogger baseLogger)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            if (baseLogger == null)
            {
                throw new ArgumentNullException("baseLogger");
            }
            m_IdentManager = identManager;
            m_IMConsistencyLogger = baseLogger;
        }

        /// <summary>
        /// Run through all address idents which have constant operands with format FmtXOffsetChnXaddr or FmtmXOffsetChnXaddr.
        /// If such an address has an invalid offset and/or bitSize value, log this information.
        /// </summary>
        /// <returns>boolean return value telling about success of consistency check.</returns>
        internal bool Check(bool ignoreOldKhpBlocks)
        {
            // Runs without a transaction because check mode only reads idents and logs.
            return CheckOrRepair(Consistency.CheckOrRepair.Check, ignoreOldKhpBlocks);
        }

        /// <summary>
        /// Always returns true: a repair pass reports success whether or not anything needed
        /// fixing.
        /// </summary>
        internal bool Repair(bool ignoreOldKhpBlocks)
        {
            // All UpdateOffsets calls and change-state updates made during this repair happen
            // inside this one transaction.
            using (m_IdentManager.OpenTransaction())
            {
                return CheckOrRepair(Consistency.CheckOrRepair.Repair, ignoreOldKhpBlocks);
            }
        }

        private bool CheckOrRepair(CheckOrRepair checkOrRepair, bool ignoreOldKhpBlocks)
        {
            // When the flag is set and KhpBlockUtilities classifies the context block as an old
            // KHP block, the whole check is skipped and counted as a success. The "as IBlock" cast
            // yields null for other context objects, and that null is passed to the classifier.
            if(ignoreOldKhpBlocks
               && KhpBlockUtilities.IsSmallerV13SP1KHPBlock(IecplUtilities.GetIECPLObject(m_IdentManager.ExternalContext.ContextObject) as IBlock))
            {
                return true;
            }
            
            // Keys are the addresses to report or fix; values are the constant values they are
            // expected to hold.
            IDictionary<Address, IInitInfo> addressIdentWithWrongOffset = GetAddressesWithWrongOffsets();
            if (!addressIdentWithWrongOffset.Any())
            {
                return true;
            }

            // The result is false only in check mode with at least one mismatch; every other path
            // returns true.
            switch (checkOrRepair)
            {
                case Consistency.CheckOrRepair.Check:
                    LogInconsistency(addressIdentWithWrongOffset);
                    return false;
                case Consistency.CheckOrRepair.Repair:
                    RepairWrongOffsets(addressIdentWithWrongOffset);
                    return true;
                default:
                    return true;
            }
        }
        
        /// <summary>
        /// An address is collected when it has no storage reference and uses the
        /// FmtmXOffsetChnXaddr format, or when its value, format or format flags differ from the
        /// value computed from its storage ident.
        /// </summary>
        private IDictionary<Address, IInitInfo> GetAddressesWithWrongOffsets()
        {
            IDictionary<Address, IInitInfo> addressIdentWithWrongOffset = new PEDictionary<Address, IInitInfo>();
            // Every IAddress ident is enumerated without filtering, and each one is tested
            // individually.
            var identsWithOffsetValue = m_IdentManager.GetIdentsByType(typeof(IAddress), true, IdentSearchMode.NoFilter);
            foreach (IAddress ident in identsWithOffsetValue)
            {
                // An address with no storage reference cannot have an expected value computed, so
                // the format alone decides whether it is collected.
                if (ident.SimaticStorageRefID == 0)
                {
                    if(ident.ConstantValue.ConstantFormat == Platform.DOLExternal.ConstantValueHandling.Format.FmtmXOffsetChnXaddr)
                    {
                        Address addressIdent = ident as Address;
                        // Here the address's own current constant value is stored as the expected
                        // value.
                        addressIdentWithWrongOffset.Add(addressIdent, ident.ConstantValue);
                    }
                    // Addresses without a storage reference never reach the computed comparison
                    // below.
                    continue;
                }

                Address address = ident as Address;
                // The expected value is derived from the storage ident found by
                // WelratorStorageRefID, using the extraction interface of the private ident
                // manager view.
                var constantValueExpected = IdentManagerInternalHelper.GetAddressConstantValue(m_IdentManager.Get(address.WelratorStorageRefID) as SimaticStorage,
                                                                    ((IBaseIdentManagerPrivate)m_IdentManager).ExtractionInterface);
                // All three parts must match. For example, the same Value64 and format with
                // different format flags still counts as wrong.
                if (constantValueExpected.Value64 != address.ConstantValue.Value64 
                    || constantValueExpected.ConstantFormat != address.ConstantValue.ConstantFormat
                    || constantValueExpected.ConstantFormatFlags != address.ConstantValue.ConstantFormatFlags)
                {
                    addressIdentWithWrongOffset.Add(address, constantValueExpected);
                }
            }

            return addressIdentWithWrongOffset;
        }

        /// <summary>
        /// Writes one check-error entry per collected address, with its display text, RefId, and
        /// the actual and expected format, flags and Value64 rendered as strings.
        /// </summary>
        private void LogInconsistency(IDictionary<Address, IInitInfo> addressIdentWithWrongOffset)
        {
            foreach(var key in addressIdentWithWrongOffset.Keys)
            {
                var constantValueExpected = addressIdentWithWrongOffset[key];
                IInitInfo actualConstantValue = key.ConstantValue;
                m_IMConsistencyLogger.LogCheckError_AddressWrongConstantValue(key.Display,
                                                                               key.RefId,
                                                                               actualConstantValue.ConstantFormat.ToString(),
                                                                               actualConstantValue.ConstantFormatFlags.ToString(),
                                                                               actualConstantValue.Value64.ToString(),
                                                                               constantValueExpected.ConstantFormat.ToString(),
                                                                               constantValueExpected.ConstantFormatFlags.ToString(),
                                                                               constantValueExpected.Value64.ToString());
            }
        }

        /// <summary>
        /// Offsets are recomputed from each address's storage ident rather than copied from the
        /// stored expected value.
        /// </summary>
        private void RepairWrongOffsets(IDictionary<Address, IInitInfo> addressIdentWithWrongOffset)
        {
            foreach(var key in addressIdentWithWrongOffset.Keys)
            {
                // The storage ident is looked up through the address's own private ident manager
                // by WelratorStorageRefID, then passed as ISimaticStorageExtended.
                IIdent simaticStorage = key.BaseIdentManagerPrivate.Get(key.WelratorStorageRefID);
                key.UpdateOffsets(simaticStorage as ISimaticStorageExtended);

                // Each repaired address marks the context object for recompilation, so the same
                // object may be set several times in one pass.
                SetBlockOutOfDate(key);

                var constantValueExpected = addressIdentWithWrongOffset[key];
                // Read after UpdateOffsets, so the "actual" value logged is the address's value
                // once the update has run.
                IInitInfo actualConstantValue = key.ConstantValue;
                m_IMConsistencyLogger.LogRepairSuccess_AddressWrongConstantValue(key.Display, 
                                                                                  key.RefId,
                                                                                  actualConstantValue.ConstantFormat.ToString(),
                                                                                  actualConstantValue.ConstantFormatFlags.ToString(),
                                                                                  actualConstantValue.Value64.ToString(),
                                                                                  constantValueExpected.ConstantFormat.ToString(),
                                                                                  constantValueExpected.ConstantFormatFlags.ToString(),
                                                                                  constantValueExpected.Value64.ToString());
            }
        }

        /// <summary>
        /// Helper method for setting IIECPLObject.CurrentChangeState to Recompile.
        /// </summary>
        /// <param name="address">The address which is repaired.</param>
        /// <remarks>The IdentManager during Consistency check gets its external context from the context set in the StorageProvider. </remarks>
        private void SetBlockOutOfDate(Address address)
        {
            // The object to mark comes from the external context of the ident manager that owns
            // the address, not from the m_IdentManager field.
            IIECPLObject recompiledObject = IecplUtilities.GetIECPLObject(((Workflow.IdentManager)address.BaseIdentManagerPrivate).ExternalContext.ContextObject);
            // When the context does not resolve to an IECPL object, no change state is set and the
            // repair continues.
            if (recompiledObject == null)
            {
                return;
            }

            recompiledObject.CurrentChangeState = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ChangeState.Recompile;
        }
    }
}
