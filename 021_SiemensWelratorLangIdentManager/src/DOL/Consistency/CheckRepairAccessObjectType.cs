/*
 * Checks and repairs the types recorded on the access objects of persistent storage idents,
 * comparing each against the member type resolved from that access object's member. Check and
 * Repair take the same path: GetSimaticStorageIdents selects the storages, GetObjectsToCheck pairs
 * each private access object with its resolved type, and each non-empty list goes first to the
 * name checker and then to the rid checker. Results are combined with &=, so one failing storage
 * makes the call return false while the loop still visits every storage. Repair runs all of this
 * inside one transaction opened on the ident manager.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    internal class CheckRepairAccessObjectType
    {
        /// <summary>
        /// Earlier check results keyed by storage RefId; this class only reads it, to decide which
        /// storages to skip.
        /// </summary>
        private readonly IDictionary<int, IdentCheckResult> m_IndexedCheckResult;

        private readonly IIdentManager m_IdentManager;

        private readonly CheckRepairAccessObjectTypeName m_TypeNameCheckRepair;

        private readonly CheckRepairAccessObjectTypeRid m_TypeRidCheckRepair;

        /// <summary>
        /// Throws ArgumentNullException for any null argument; the logger is not kept here but is
        /// handed to both sub-checkers.
        /// </summary>
        public CheckRepairAccessObjectType(IIdentManager identManager, IIdentManagerConsistencyLogger consistencyLogger, IDictionary<int, IdentCheckResult> indexedCheckResult)
        {
            if (consistencyLogger == null)
            {
                throw new ArgumentNullException("consistencyLogger");
            }
            m_IdentManager = identManager ?? throw new ArgumentNullException("identManager");
            m_IndexedCheckResult = indexedCheckResult ?? throw new ArgumentNullException("indexedCheckResult");
            m_TypeNameCheckRepair = new CheckRepairAccessObjectTypeName(consistencyLogger);
            m_TypeRidCheckRepair = new CheckRepairAccessObjectTypeRid(identManager, consistencyLogger);
        }

        /// <summary>
        /// logErrors is passed through to both sub-checkers; when it is false the result is still
        /// computed, but nothing is logged.
        /// </summary>
        public bool Check(bool logErrors = true)
        {
            bool result = true;
            foreach (ISimaticStorage simaticStorage in GetSimaticStorageIdents())
            {
                IList<KeyValuePair<IAccessObjectPrivate, IImType>> objectsToCheck = GetObjectsToCheck(simaticStorage);
                if (objectsToCheck.Count > 0)
                {
                    // &= does not short-circuit, so the rid check still runs when the name check
                    // has already failed.
                    result &= m_TypeNameCheckRepair.Check(objectsToCheck, logErrors);
                    result &= m_TypeRidCheckRepair.Check(simaticStorage, objectsToCheck, logErrors);
                }
            }
            return result;
        }

        /// <summary>
        /// The transaction is disposed on return or on an exception, so every repair made by one
        /// call falls inside a single transaction scope.
        /// </summary>
        public bool Repair()
        {
            using (((IIdentManagerExternal)m_IdentManager).OpenTransaction())
            {
                bool result = true;
                foreach (ISimaticStorage simaticStorage in GetSimaticStorageIdents())
                {
                    IList<KeyValuePair<IAccessObjectPrivate, IImType>> objectsToCheck = GetObjectsToCheck(simaticStorage);
                    if (objectsToCheck.Count > 0)
                    {
                        // Both repairs receive the same list of pairs, which is built once per
                        // storage before either repair runs.
                        result &= m_TypeNameCheckRepair.Repair(objectsToCheck);
                        result &= m_TypeRidCheckRepair.Repair(simaticStorage, objectsToCheck);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Enumerates lazily and queries the ident manager in persistent search mode, so each call
        /// of Check or Repair runs the query again.
        /// </summary>
        private IEnumerable<ISimaticStorage> GetSimaticStorageIdents()
        {
            foreach (IIdent ident in ((IIdentManagerExternal)m_IdentManager).GetIdentsByType(typeof(ISimaticStorage), true, IdentSearchMode.Persistent))
            {
                ISimaticStorage simaticStorage = ident as ISimaticStorage;
                // A storage is taken when the dictionary has no entry for its RefId, or when
                // IdentIsCheckedCompletely returns false. Storages that have an entry and a true
                // result are skipped, and idents that are not storages are dropped by the as cast.
                if (simaticStorage != null && (!m_IndexedCheckResult.ContainsKey(simaticStorage.RefId) || !IdentIsCheckedCompletely(simaticStorage)))
                {
                    yield return simaticStorage;
                }
            }
        }

        /// <summary>
        /// Returns an empty list when BaseAccessObjects is null. Objects that are not
        /// IAccessObjectPrivate, or whose type cannot be resolved, are left out, so callers skip
        /// storages whose list ends up empty.
        /// </summary>
        private IList<KeyValuePair<IAccessObjectPrivate, IImType>> GetObjectsToCheck(ISimaticStorage simaticStorage)
        {
            PEList<KeyValuePair<IAccessObjectPrivate, IImType>> result = new PEList<KeyValuePair<IAccessObjectPrivate, IImType>>();
            IBaseAccessObject[] baseAccessObjects = simaticStorage.BaseAccessObjects;
            if (baseAccessObjects == null)
            {
                return result;
            }
            foreach (IBaseAccessObject baseAccessObject in baseAccessObjects)
            {
                IAccessObjectPrivate accessObjectPrivate = baseAccessObject as IAccessObjectPrivate;
                if (accessObjectPrivate != null)
                {
                    IImType imType = TryGetImTypeFromMember(accessObjectPrivate);
                    if (imType != null)
                    {
                        result.Add(new KeyValuePair<IAccessObjectPrivate, IImType>(accessObjectPrivate, imType));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null when the access object has no member. Otherwise it asks the storage's ident
        /// manager for the access information and keeps only the member type from the out values.
        /// </summary>
        private IImType TryGetImTypeFromMember(IAccessObject accessObject)
        {
            IMember member = accessObject.GetMember();
            if (member == null)
            {
                return null;
            }
            // RefIdIndices is cloned, so the lookup works on its own array and cannot change the
            // access object's indices.
            PathElement accessPath = new PathElement(accessObject.Name, (int[])accessObject.RefIdIndices.Clone(), accessObject.DerefFlagsValue);
            int[] refIdIndices;
            IImType memberType;
            IImType operandType;
            uint offset;
            string type;
            uint bitSize;
            DerefFlags derefFlags;
            ((IBaseIdentManagerPrivate)((IIdent)((IAccessObjectPrivate)accessObject).WelratorStorageIdent).IdentManager).GetAccessObjectInfoOutOfNavigatorItem(member, accessPath, member.MemberID.IsArrayElement, out refIdIndices, out memberType, out operandType, out offset, out type, out bitSize, out derefFlags, member.MemberView.TypeData.IsSymbolicAccessBlock ? ((ParameterArea)3) : ((ParameterArea)1));
            return memberType;
        }

        /// <summary>
        /// For a BlockAccess whose block ident is not a TypeOperand, the result is true. Otherwise
        /// it is the result of CompleteIdentCheckIsRequired with the block's time stamps, which are
        /// null when there is no block logic object. Any other storage gives true when it is not an
        /// IInterfaceAccess, or when ShouldMakeBlock returns true for its context object.
        /// </summary>
        private static bool IdentIsCheckedCompletely(ISimaticStorage simaticStorage)
        {
            BlockAccess blockAccess = simaticStorage as BlockAccess;
            if (blockAccess != null)
            {
                TypeOperand typeOperand = blockAccess.GetBlockIdent() as TypeOperand;
                if (typeOperand == null)
                {
                    return true;
                }
                IIECPLTimeStamps timeStamps = typeOperand.GetBlockBL()?.TimeStamps;
                return blockAccess.GeneralBlockAccessImpl.CompleteIdentCheckIsRequired(false, timeStamps, typeOperand, typeOperand.IsStillLinkedToTheSameBlock);
            }
            IInterfaceAccess interfaceAccess = simaticStorage as IInterfaceAccess;
            return interfaceAccess == null || MakeUtilities.ShouldMakeBlock(interfaceAccess.IdentManager.ExternalContext.ContextObject);
        }
    }
}
