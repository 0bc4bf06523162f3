/*
 * Checks, and in repair mode restores, the back references that referenced idents keep to the
 * idents pointing at them. Check and Repair both run CheckOrRepair, which runs eleven sub-checks
 * against the ident manager held in the fields. Each sub-check enumerates idents of one interface
 * type and reads their reference id. It resolves the target ident through GetRefIdent, which logs
 * targets that are missing. It then passes the pair to
 * CheckOrRepair_Internalreference_OnReferencedIdent, which looks for the source RefId in the
 * target's dependent-id list and, in repair mode, appends it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using IdentBl = Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    /// <summary>
    /// Checks or repairs the missing back references from ident to the refer objects.
    /// </summary>
    internal class CheckRepairMissingBackRefsToSourceIdent
    {
        #region -- Fields --

        /// <summary>
        /// Source of every ident lookup and enumeration; also opens the transaction that wraps a
        /// repair run.
        /// </summary>
        private readonly IIdentManager m_IdentManager;
        /// <summary>
        /// Receives every missing-ident, missing-back-reference and repair-success message.
        /// </summary>
        private readonly IIdentManagerConsistencyLogger m_Logger;

        #endregion -- Fields --

        #region -- Constructors --

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckRepairMissingBackRefsToSourceIdent"/> class.
        /// </summary>
        /// <param name="identManager">The ident manager.</param>
        /// <param name="logger">The logger.</param>
        public CheckRepairMissingBackRefsToSourceIdent(IIdentManager identManager, IIdentManagerConsistencyLogger logger)
        {
            // Both dependencies are needed by every path, so nulls are rejected here instead of
            // failing later inside a sub-check.
            if (identManager == null)
                throw new ArgumentNullException("identManager");
            if (logger == null)
                throw new ArgumentNullException("logger");
            m_IdentManager = identManager;
            m_Logger = logger;
        }

        #endregion -- Constructors --

        #region -- Methods --

        /// <summary>
        /// Checks this instance.
        /// </summary>
        internal bool Check()
        {
            // Check mode never writes to idents, so no transaction is opened here.
            return CheckOrRepair(Siemens.Welrator.Lang.IdentManager.DOL.Consistency.CheckOrRepair.Check);
        }

        /// <summary>
        /// Repairs this instance.
        /// </summary>
        internal bool Repair()
        {
            // The whole repair run, including every added back reference, happens inside this one
            // transaction on the ident manager.
            using (m_IdentManager.OpenTransaction())
            {
                return CheckOrRepair(Siemens.Welrator.Lang.IdentManager.DOL.Consistency.CheckOrRepair.Repair);
            }
        }

        /// <summary>
        /// Checks the or repair.
        /// </summary>
        /// <param name="checkOrRepair">The check or repair.</param>
        private bool CheckOrRepair(CheckOrRepair checkOrRepair)
        {
            // The non-short-circuit & runs all eleven sub-checks even after one fails, so every
            // inconsistency is logged (and repaired) in one pass. For example, true & false & true
            // still evaluates the third check and yields false.
            return CheckOrRepair_GlobalAccess_RefidOnDepdb(checkOrRepair)
                   & CheckOrRepair_Address_RefidOnFenroviaorage(checkOrRepair)
                   & CheckOrRepair_Alarm_RefidOnAufDbBlock(checkOrRepair)
                   & CheckOrRepair_HasTypeIdent_Refid(checkOrRepair)
                   & CheckOrRepair_DataTypeAccess_RefidOnTypeoperand(checkOrRepair)
                   & CheckOrRepair_AsInterfaceAccess_RefidOnIndiirectDbAccess(checkOrRepair)
                   & CheckOrRepair_DataTypeBlock_RefidOnStructuredTypeAccess(checkOrRepair)
                   & CheckOrRepair_TypeOperand_RefidOnBlockInterfaceInfo(checkOrRepair)
                   & CheckOrRepair_Ident_RefidOnSimaticStorage(checkOrRepair)
                   & CheckOrRepair_ReferenceOperand_ReferencedIdent(checkOrRepair)
                   & CheckOrRepair_NamedValueTypeIdent_RefidOnNamedValueIdent(checkOrRepair);
        }

        private bool CheckOrRepair_ReferenceOperand_ReferencedIdent(CheckOrRepair checkOrRepair)
        {
            bool ret = true;
            // This is the only sub-check that uses IdentSearchMode.LocalOnly.
            foreach (IReferenceOperand referenceOperand in m_IdentManager.GetIdentsByType(typeof(IReferenceOperand), true, IdentSearchMode.LocalOnly).Cast<IReferenceOperand>())
            {
                // The lookup goes straight to the ident manager instead of through GetRefIdent, so
                // a missing referenced ident makes the result false without being logged.
                IIdent referencedIdent = m_IdentManager.Get(referenceOperand.ReferenceOperandRefId);
                if (referencedIdent == null)
                {
                    ret = false;
                    continue;
                }

                ret &= CheckOrRepair_Internalreference_OnReferencedIdent(referenceOperand, referencedIdent, checkOrRepair);
            }

            return ret;
        }

        /// <summary>
        /// A SimaticStorage can point to many idents, through each access object's RefIdIndices, so
        /// every such id is checked separately.
        /// </summary>
        private bool CheckOrRepair_Ident_RefidOnSimaticStorage(CheckOrRepair checkOrRepair)
        {
            bool ret = true;
            foreach (IIdent ident in m_IdentManager.GetIdentsByType(typeof(ISimaticStorage), true))
            {
                // Idents that are not the business-layer SimaticStorage type, or that have no
                // access objects, are skipped and do not affect the result.
                IdentBl.SimaticStorage simaticStorage = ident as IdentBl.SimaticStorage;

                if (simaticStorage?.AccessObjects == null)
                {
                    continue;
                }

                foreach (IAccessObject accessObject in simaticStorage.AccessObjects)
                {
                    // Null access objects and access objects without index lists are skipped.
                    if (accessObject?.RefIdIndices == null)
                    {
                        continue;
                    }

                    foreach (int refId in accessObject.RefIdIndices)
                    {
                        IIdent referencedIdent = GetRefIdent(m_IdentManager, refId, "SimaticStorage", "Ident", simaticStorage);
                        // Unlike the other sub-checks, a missing referenced ident here is logged
                        // by GetRefIdent but leaves ret unchanged.
                        if (referencedIdent == null)
                        {
                            continue;
                        }

                        ret &= CheckOrRepair_Internalreference_OnReferencedIdent(simaticStorage, referencedIdent, checkOrRepair);
                    }
                }
            }

            return ret;
        }

        private bool CheckOrRepair_TypeOperand_RefidOnBlockInterfaceInfo(CheckOrRepair checkOrRepair)
        {
            bool ret = true;
            foreach (IIdent ident in m_IdentManager.GetIdentsByType(typeof(IBlockInterfaceInfo), false))
            {
                IBlockInterfaceInfo blockInterfaceInfo = ident as IBlockInterfaceInfo;
                // A TypeOperandRefId of 0 is treated as no reference and skipped. The same rule is
                // applied to StructuredTagAccess, Address and NamedValueIdent, but not to the
                // IndirectDBAccess, BlockAccess, Alarm or GlobalAccess checks.
                if (blockInterfaceInfo == null || blockInterfaceInfo.TypeOperandRefId == 0)
                {
                    continue;
                }

                IIdent referencedIdent = GetRefIdent(m_IdentManager, blockInterfaceInfo.TypeOperandRefId, "BlockInterfaceInfo", "TypeOperand", blockInterfaceInfo);
                if (referencedIdent == null)
                {
                    ret = false;
                    continue;
                }
                
                ret &= CheckOrRepair_Internalreference_OnReferencedIdent(blockInterfaceInfo, referencedIdent, checkOrRepair);
            }

            return ret;
        }

        private bool CheckOrRepair_DataTypeBlock_RefidOnStructuredTypeAccess(CheckOrRepair checkOrRepair)
        {
            bool ret = true;
            foreach (IIdent ident in m_IdentManager.GetIdentsByType(typeof(IStructuredTagAccess), false))
            {
                IdentBl.StructuredTagAccess structuredTagAccess = ident as IdentBl.StructuredTagAccess;
                if (structuredTagAccess == null || structuredTagAccess.TypeIdentRefID == 0)
                {
                    continue;
                }

                // The as-cast gives null both when the ident is missing and when it has another
                // type. In both cases the result becomes false, but GetRefIdent logs only the
                // missing case.
                IdentBl.DataTypeBlock dataTypeBlock = GetRefIdent(m_IdentManager, structuredTagAccess.TypeIdentRefID, "StructuredTagAccess", "DataTypeBlock", structuredTagAccess) as IdentBl.DataTypeBlock;
                if (dataTypeBlock == null)
                {
                    ret = false;
                    continue;
                }
                
                ret &= CheckOrRepair_Internalreference_OnReferencedIdent(structuredTagAccess, dataTypeBlock, checkOrRepair);
            }

            return ret;
        }

        private bool CheckOrRepair_AsInterfaceAccess_RefidOnIndiirectDbAccess(CheckOrRepair checkOrRepair)
        {
            bool ret = true;
            foreach (IIdent ident in m_IdentManager.GetIdentsByType(typeof(IIndirectDBAccess), false))
            {
                // A zero InterfaceAcesssRefId is not skipped here, so it is looked up like any
                // other id.
                IdentBl.IndirectDBAccess indirectDBAccess = ident as IdentBl.IndirectDBAccess;
                if (indirectDBAccess == null)
                {
                    continue;
                }

                IIdent referencedIdent = GetRefIdent(m_IdentManager, indirectDBAccess.InterfaceAcesssRefId, "IndirectDBAccess", "InterfaceAccess", indirectDBAccess);
                if (referencedIdent == null)
                {
                    ret = false;
                    continue;
                }
                
                ret &= CheckOrRepair_Internalreference_OnReferencedIdent(indirectDBAccess, referencedIdent, checkOrRepair);
            }

            return ret;
        }

        private bool CheckOrRepair_DataTypeAccess_RefidOnTypeoperand(CheckOrRepair checkOrRepair)
        {
            bool ret = true;
            foreach (IIdent ident in m_IdentManager.GetIdentsByType(typeof(IDataTypeAccess), false))
            {
                // Idents of type IDataTypeAccess that are not BlockAccess instances are skipped
                // silently.
                IdentBl.BlockAccess blockAccess = ident as IdentBl.BlockAccess;
                if (blockAccess == null)
                {
                    continue;
                }

                // The target must be a TypeOperand; a target of any other type counts as a
                // failure.
                IdentBl.TypeOperand typeOperand = GetRefIdent(m_IdentManager, blockAccess.BlockIdentRefID, "BlockAccess", "TypeOperand", blockAccess) as IdentBl.TypeOperand;
                if (typeOperand == null)
                {
                    ret = false;
                    continue;
                }
                
                ret &= CheckOrRepair_Internalreference_OnReferencedIdent(blockAccess, typeOperand, checkOrRepair);
            }

            return ret;
        }

        private bool CheckOrRepair_HasTypeIdent_Refid(CheckOrRepair checkOrRepair)
        {
            bool ret = true;
            // This sub-check enumerates IGlobalAccess idents but only handles those that are
            // BlockAccess instances, and follows their BlockIdentRefID to a TypeOperand.
            foreach (IIdent ident in m_IdentManager.GetIdentsByType(typeof(IGlobalAccess), false))
            {
                IdentBl.BlockAccess blockAccess = ident as IdentBl.BlockAccess;
                if (blockAccess == null)
                {
                    continue;
                }

                IdentBl.TypeOperand typeOperand = GetRefIdent(m_IdentManager, blockAccess.BlockIdentRefID, "BlockAccess", "TypeOperand", blockAccess) as IdentBl.TypeOperand;
                if (typeOperand == null)
                {
                    ret = false;
                    continue;
                }

                ret &= CheckOrRepair_Internalreference_OnReferencedIdent(blockAccess, typeOperand, checkOrRepair);
            }

            return ret;
        }

        private bool CheckOrRepair_Alarm_RefidOnAufDbBlock(CheckOrRepair checkOrRepair)
        {
            bool ret = true;
            foreach (IIdent ident in m_IdentManager.GetIdentsByType(typeof(IAlarm), false))
            {
                IdentBl.Alarm alarm = ident as IdentBl.Alarm;
                if (alarm == null)
                {
                    continue;
                }

                // An alarm's InstanceRefID must resolve to an AufDBBlock; anything else makes the
                // result false.
                IdentBl.AufDBBlock aufDBBlock = GetRefIdent(m_IdentManager, alarm.InstanceRefID, "Alarm", "AufDBBlock", alarm) as IdentBl.AufDBBlock;
                if (aufDBBlock == null)
                {
                    ret = false;
                    continue;
                }
                
                ret &= CheckOrRepair_Internalreference_OnReferencedIdent(alarm, aufDBBlock, checkOrRepair);
            }

            return ret;
        }

        private bool CheckOrRepair_Address_RefidOnFenroviaorage(CheckOrRepair checkOrRepair)
        {
            bool ret = true;
            foreach (IIdent ident in m_IdentManager.GetIdentsByType(typeof(IAddress), false))
            {
                IdentBl.Address address = ident as IdentBl.Address;
                // Addresses with WelratorStorageRefID 0 have no storage reference and are skipped.
                if (address == null || address.WelratorStorageRefID == 0)
                {
                    continue;
                }

                // The referenced ident is not type-checked here; any existing ident is accepted as
                // the target.
                IIdent referencedIdent = GetRefIdent(m_IdentManager, address.WelratorStorageRefID, "SimaticStorage", "Address", address);
                if (referencedIdent == null)
                {
                    ret = false;
                    continue;
                }

                ret &= CheckOrRepair_Internalreference_OnReferencedIdent(address, referencedIdent, checkOrRepair);
            }

            return ret;
        }

        private bool CheckOrRepair_GlobalAccess_RefidOnDepdb(CheckOrRepair checkOrRepair)
        {
            bool ret = true;
            // Iterates the same IGlobalAccess set as the HasTypeIdent check, but follows DBRefID
            // to a DepDBBlock instead.
            foreach (IIdent ident in m_IdentManager.GetIdentsByType(typeof(IGlobalAccess), false))
            {
                IdentBl.GlobalAccess gloablAccess = ident as IdentBl.GlobalAccess;
                if (gloablAccess == null)
                {
                    continue;
                }

                IdentBl.DepDBBlock depdbBlock = GetRefIdent(m_IdentManager, gloablAccess.DBRefID, "GlobalAccess", "DepDBBlock", gloablAccess) as IdentBl.DepDBBlock;
                if (depdbBlock == null)
                {
                    ret = false;
                    continue;
                }

                ret &= CheckOrRepair_Internalreference_OnReferencedIdent(gloablAccess, depdbBlock, checkOrRepair);
            }

            return ret;
        }

        private bool CheckOrRepair_NamedValueTypeIdent_RefidOnNamedValueIdent(CheckOrRepair checkOrRepair)
        {
            bool ret = true;
            foreach (IIdent ident in m_IdentManager.GetIdentsByType(typeof(INamedValueIdent), false))
            {
                IdentBl.NamedValueIdent gloablAccess = ident as IdentBl.NamedValueIdent;
                if (gloablAccess == null)
                {
                    continue;
                }

                // A NamedValueIdent without a type reference (id 0) is skipped and does not count
                // as a failure.
                if (gloablAccess.NamedValueTypeRefId == 0)
                {
                    continue;
                }

                // The resolved ident must be a NamedValueTypeIdent; a different type yields false
                // without a missing-ident log.
                IdentBl.NamedValueTypeIdent namedValueTypeIdent = GetRefIdent(m_IdentManager, gloablAccess.NamedValueTypeRefId, "NamedValueIdent", "NamedValueTypeIdent", gloablAccess) as IdentBl.NamedValueTypeIdent;
                if (namedValueTypeIdent == null)
                {
                    ret = false;
                    continue;
                }

                ret &= CheckOrRepair_Internalreference_OnReferencedIdent(gloablAccess, namedValueTypeIdent, checkOrRepair);
            }

            return ret;
        }

        /// <summary>
        /// Resolves refId and logs a missing-ident error that names the source type, the source
        /// ident's display text and RefId, the expected target type, and the id. It returns null
        /// when nothing is found, so each caller decides whether that counts as a failure.
        /// </summary>
        private IIdent GetRefIdent(IIdentManager identManager, int refId, string sourceType, string refType, IIdent sourceIdent)
        {
            IIdent ident = identManager.Get(refId);
            if (ident == null)
            {
                m_Logger.LogCheckError_InternalReferences_MissingIdent(sourceType, sourceIdent.Display(), sourceIdent.RefId, refType, refId);
            }

            return ident;
        }

        /// <summary>
        /// Returns true when the target already lists ident.RefId as a dependent, or after a
        /// successful repair. It returns false when the dependent list is null, or when the entry
        /// is missing in Check mode.
        /// </summary>
        private bool CheckOrRepair_Internalreference_OnReferencedIdent(IIdent ident, IIdent referencedIdent, CheckOrRepair repair)
        {
            // The direct cast throws InvalidCastException if the referenced ident is not a
            // business-layer Ident.
            IdentBl.Ident identBl = (IdentBl.Ident)referencedIdent;

            // A null dependent list is reported as a failure without logging and without repair,
            // because the repair below copies that list.
            if (identBl.IdentRefIDs_ThatAreDependendOn_ThisIdent == null)
            {
                return false;
            }

            // Because of this membership test, a repair never adds the same RefId twice.
            if (identBl.IdentRefIDs_ThatAreDependendOn_ThisIdent.Contains(ident.RefId))
            {
                return true;
            }

            // The missing back reference is logged in both modes; in Repair mode it is followed by
            // a success log.
            m_Logger.LogCheckError_InternalReferences_Missing_GlobalAccessRefID(referencedIdent.Name, referencedIdent.RefId, ident.Display(), ident.RefId);

            if (repair == Siemens.Welrator.Lang.IdentManager.DOL.Consistency.CheckOrRepair.Check)
            {
                return false;
            }

            // Repair
            List<int> newIdentIdsThatAreDependentOnThisIdent = new List<int>(identBl.IdentRefIDs_ThatAreDependendOn_ThisIdent);
            // The copy with the new RefId appended is assigned back as a whole list, instead of
            // changing the existing list in place. For example, the list [5, 9] becomes [5, 9, 12]
            // for a source with RefId 12.
            newIdentIdsThatAreDependentOnThisIdent.Add(ident.RefId);

            // The assignment runs inside a transaction opened through the source ident's own
            // manager, cast to IIdentManagerExternal.
            using (((IIdentManagerExternal)ident.IdentManager).OpenTransaction())
            {
                identBl.IdentRefIDs_ThatAreDependendOn_ThisIdent = newIdentIdsThatAreDependentOnThisIdent;
            }

            m_Logger.LogRepairSuccess_InternalReferences_Missing_GlobalAccessRefID(ident.Display(), ident.RefId, referencedIdent.Name, referencedIdent.RefId);
            // After repair the pair counts as consistent, so this pair does not make the overall
            // result false.
            return true;
        }

        #endregion -- Methods --
    }
}
