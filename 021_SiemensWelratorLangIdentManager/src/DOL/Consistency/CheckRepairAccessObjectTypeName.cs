/*
 * Finds access objects whose stored type name differs from the resolved type name only in
 * whitespace, then logs them on Check or overwrites the stored type on Repair. Both entry points
 * share the lazy GetInconsistentObjects filter, so names that differ in any other way are not
 * touched here.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    internal class CheckRepairAccessObjectTypeName
    {
        private readonly IIdentManagerConsistencyLogger m_ConsistencyLogger;

        internal CheckRepairAccessObjectTypeName(IIdentManagerConsistencyLogger consistencyLogger)
        {
            if (consistencyLogger == null)
            {
                throw new ArgumentNullException("consistencyLogger");
            }
            m_ConsistencyLogger = consistencyLogger;
        }

        /// <summary>
        /// Returns false if at least one pair is inconsistent; the loop still runs to the end, so
        /// every mismatch is logged when logErrors is true.
        /// </summary>
        internal bool Check(IEnumerable<KeyValuePair<IAccessObjectPrivate, IImType>> objectsToCheck, bool logErrors)
        {
            if (objectsToCheck == null)
            {
                throw new ArgumentNullException("objectsToCheck");
            }
            bool result = true;
            foreach (KeyValuePair<IAccessObjectPrivate, IImType> inconsistentObject in GetInconsistentObjects(objectsToCheck))
            {
                result = false;
                if (logErrors)
                {
                    LogErrorTypeName(inconsistentObject.Key, inconsistentObject.Key.Type.Name, inconsistentObject.Value.Name);
                }
            }
            return result;
        }

        /// <summary>
        /// Always returns true; each fix is logged before ImType is replaced with the resolved
        /// type.
        /// </summary>
        internal bool Repair(IEnumerable<KeyValuePair<IAccessObjectPrivate, IImType>> objectsToCheck)
        {
            if (objectsToCheck == null)
            {
                throw new ArgumentNullException("objectsToCheck");
            }
            foreach (KeyValuePair<IAccessObjectPrivate, IImType> inconsistentObject in GetInconsistentObjects(objectsToCheck))
            {
                LogRepairTypeName(inconsistentObject.Key, inconsistentObject.Key.Type.Name, inconsistentObject.Value.Name);
                inconsistentObject.Key.ImType = inconsistentObject.Value;
            }
            return true;
        }

        private IEnumerable<KeyValuePair<IAccessObjectPrivate, IImType>> GetInconsistentObjects(IEnumerable<KeyValuePair<IAccessObjectPrivate, IImType>> objectsToCheck)
        {
            foreach (KeyValuePair<IAccessObjectPrivate, IImType> item in objectsToCheck)
            {
                ISplSwType type = item.Key.Type;
                // Pairs where either name is null are skipped, which also keeps null away from
                // Regex.Replace.
                if (type.Name != null && item.Value.Name != null && TypeNameDiffersByWhiteSpaces(type, item.Value))
                {
                    yield return item;
                }
            }
        }

        private bool TypeNameDiffersByWhiteSpaces(ISplSwType type1, IImType type2)
        {
            // Example: "Array [0..3] of Int" and "Array[0..3] of Int" are unequal, but both become
            // "Array[0..3]ofInt", so the pair counts as inconsistent. Identical names never do.
            return type1.Name != type2.Name && RemoveAllWhitespaces(type1.Name) == RemoveAllWhitespaces(type2.Name);
        }

        private string RemoveAllWhitespaces(string source)
        {
            // \s+ matches any run of whitespace, including tabs and line breaks, so all of it is
            // removed.
            return Regex.Replace(source, "\\s+", "");
        }

        private void LogErrorTypeName(IAccessObjectPrivate accessObject, string detectedTypeName, string expectedTypeName)
        {
            // The log entry names the owning storage by RefId and display text, not the access
            // object itself.
            m_ConsistencyLogger.LogCheckError_WelratorStorage_AccessObjectTypeName(((IIdent)accessObject.WelratorStorageIdent).RefId, ((IIdent)accessObject.WelratorStorageIdent).Display(), detectedTypeName, expectedTypeName);
        }

        private void LogRepairTypeName(IAccessObjectPrivate accessObject, string detectedTypeName, string expectedTypeName)
        {
            m_ConsistencyLogger.LogRepairSuccess_WelratorStorage_AccessObjectTypeName(((IIdent)accessObject.WelratorStorageIdent).RefId, ((IIdent)accessObject.WelratorStorageIdent).Display(), detectedTypeName, expectedTypeName);
        }
    }
}
