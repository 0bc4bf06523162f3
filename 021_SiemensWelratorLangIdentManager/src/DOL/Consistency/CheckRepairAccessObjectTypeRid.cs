/*
 * Compares the rid stored on each access object's type with the rid of the resolved member type,
 * logging mismatches on Check and replacing ImType on Repair. Both entry points first ask
 * CanCheckRid. It turns the check off for system-generated content on a classic PLC, and for
 * global accesses whose dependent DB has an interface time stamp that differs from its source
 * block's. The target and protection facts are read lazily from the ident manager once and then
 * cached for the life of the instance.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    internal class CheckRepairAccessObjectTypeRid
    {
        private readonly IIdentManager m_IdentManager;
        private readonly IIdentManagerConsistencyLogger m_ConsistencyLogger;

        /// <summary>
        /// Null means the value has not been read yet; after the first use the cached value is
        /// reused, even if the context changes later.
        /// </summary>
        private bool? m_IsClassicPlc;
        private bool? m_IsSystemGenerated;

        private bool IsClassicPlc => (m_IsClassicPlc ?? (m_IsClassicPlc = ((IBaseIdentManagerPrivate)(IIdentManagerPrivate)m_IdentManager).Context.Target.IsClassicPLC)).Value;

        /// <summary>
        /// When ContextBL is null the lifted comparison yields false, so the cache holds false
        /// rather than null and .Value does not throw.
        /// </summary>
        private bool IsSystemGenerated =>
            (
                m_IsSystemGenerated ?? (m_IsSystemGenerated = ((IBaseIdentManager)m_IdentManager).ExternalContext.ContextBL?.ObjectState.ProtectionLevel == ProtectionLevel.SystemGenerated)
            ).Value;

        internal CheckRepairAccessObjectTypeRid(IIdentManager identManager, IIdentManagerConsistencyLogger consistencyLogger)
        {
            m_IdentManager = identManager ?? throw new ArgumentNullException("identManager");
            m_ConsistencyLogger = consistencyLogger ?? throw new ArgumentNullException("consistencyLogger");
        }

        /// <summary>
        /// Throws on null arguments, and returns true without looking at any pair when CanCheckRid
        /// rejects the storage.
        /// </summary>
        internal bool Check(ISimaticStorage simaticStorage, IEnumerable<KeyValuePair<IAccessObjectPrivate, IImType>> objectsToCheck, bool logErrors)
        {
            if (simaticStorage == null)
            {
                throw new ArgumentNullException("simaticStorage");
            }
            if (objectsToCheck == null)
            {
                throw new ArgumentNullException("objectsToCheck");
            }
            if (!CanCheckRid(simaticStorage))
            {
                return true;
            }
            bool result = true;
            foreach (KeyValuePair<IAccessObjectPrivate, IImType> inconsistentObject in GetInconsistentObjects(objectsToCheck))
            {
                result = false;
                if (logErrors)
                {
                    LogErrorRid(inconsistentObject.Key, inconsistentObject.Key.Type.Rid, inconsistentObject.Value.Rid);
                }
            }
            return result;
        }

        /// <summary>
        /// Always returns true, also when the storage is skipped; each mismatch is logged with both
        /// rids before ImType is overwritten.
        /// </summary>
        internal bool Repair(ISimaticStorage simaticStorage, IEnumerable<KeyValuePair<IAccessObjectPrivate, IImType>> objectsToCheck)
        {
            if (simaticStorage == null)
            {
                throw new ArgumentNullException("simaticStorage");
            }
            if (objectsToCheck == null)
            {
                throw new ArgumentNullException("objectsToCheck");
            }
            if (!CanCheckRid(simaticStorage))
            {
                return true;
            }
            foreach (KeyValuePair<IAccessObjectPrivate, IImType> inconsistentObject in GetInconsistentObjects(objectsToCheck))
            {
                LogRepairRid(inconsistentObject.Key, inconsistentObject.Key.Type.Rid, inconsistentObject.Value.Rid);
                inconsistentObject.Key.ImType = inconsistentObject.Value;
            }
            return true;
        }

        /// <summary>
        /// IsClassicPlc is evaluated first, so IsSystemGenerated is only read and cached on a
        /// classic PLC.
        /// </summary>
        private bool CanCheckRid(ISimaticStorage simaticStorage)
        {
            if (IsClassicPlc && IsSystemGenerated)
            {
                return false;
            }
            return !IsGlobalAccessFromFbToOutDatedIdb(simaticStorage);
        }

        private IEnumerable<KeyValuePair<IAccessObjectPrivate, IImType>> GetInconsistentObjects(IEnumerable<KeyValuePair<IAccessObjectPrivate, IImType>> objectsToCheck)
        {
            foreach (KeyValuePair<IAccessObjectPrivate, IImType> item in objectsToCheck)
            {
                if (IsClassicPlc && (IsOfTypeUdt(item.Value) || IsArrayOfTypeUdt(item.Key)))
                {
                    break;
                }
                if (item.Key.Type.Rid != item.Value.Rid)
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Returns false when the storage is not a GlobalAccess, has no dependent DB, or has no
        /// source block. The InterfaceModified stamps are compared only when both block logic
        /// objects are present.
        /// </summary>
        private bool IsGlobalAccessFromFbToOutDatedIdb(ISimaticStorage simaticStorage)
        {
            IDBBlock depDB = (simaticStorage as GlobalAccess)?.GetDepDB();
            if (depDB == null)
            {
                return false;
            }
            IIECPLObject blockBL = ((ITypeOperand)depDB).GetBlockBL();
            // blockBL is checked before use, so a DB without block logic gives a null source block
            // and the method returns false.
            ICoreObject sourceBlock = (blockBL != null) ? IEPCLExtensions.GetSourceBlockOfIDB(((IBusinessLogicObject)blockBL).CoreObject, true) : null;
            if (sourceBlock == null)
            {
                return false;
            }
            IIECPLTimeStamps timeStamps = blockBL.TimeStamps;
            IIECPLTimeStamps timeStamps2 = IecplUtilities.GetIECPLObject(sourceBlock).TimeStamps;
            // Any difference in the stamps counts as out of date, whichever one is newer.
            return !timeStamps.InterfaceModified.Equals(timeStamps2.InterfaceModified);
        }

        /// <summary>
        /// True only for array types whose element type class is one of the same two values that
        /// IsOfTypeUdt tests.
        /// </summary>
        private bool IsArrayOfTypeUdt(IAccessObjectPrivate objectToCheck)
        {
            if (objectToCheck.Type.TypeClass != TypeClass.Array)
            {
                return false;
            }
            if (objectToCheck.ArrayType.TypeClass != (TypeClass)37)
            {
                return objectToCheck.ArrayType.TypeClass == (TypeClass)45;
            }
            return true;
        }

        private bool IsOfTypeUdt(IImType memberType)
        {
            TypeClass typeClass = memberType.TypeClass;
            if (typeClass != (TypeClass)37)
            {
                return typeClass == (TypeClass)45;
            }
            return true;
        }

        private void LogErrorRid(IAccessObjectPrivate accessObject, uint actualRid, uint expectedRid)
        {
            // Unlike the type-name log entries, this one carries only the storage RefId, without
            // display text.
            m_ConsistencyLogger.LogCheckError_WelratorStorage_AccessObjectRid(((IIdent)accessObject.WelratorStorageIdent).RefId, FormatRid(actualRid), FormatRid(expectedRid));
        }

        private void LogRepairRid(IAccessObjectPrivate accessObject, uint actualRid, uint expectedRid)
        {
            m_ConsistencyLogger.LogRepairSuccess_WelratorStorage_AccessObjectRid(((IIdent)accessObject.WelratorStorageIdent).RefId, FormatRid(actualRid), FormatRid(expectedRid));
        }

        /// <summary>
        /// Example: rid 255 is formatted as "0x000000FF", with exactly eight upper-case hex digits.
        /// </summary>
        private string FormatRid(uint rid)
        {
            return "0x" + rid.ToString("X8");
        }
    }
}
