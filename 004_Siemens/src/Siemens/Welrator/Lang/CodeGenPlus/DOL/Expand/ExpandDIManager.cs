/*
 * Holds state for an expansion: whether debugging is on, an index flag, and expanded idents saved
 * under their original reference ids until removed or reset.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal class ExpandDIManager
    {
        internal enum ConvertDIDirection
        {
            InputConvert = 0,
            OutputConvert = 1,
        }

        private readonly IDictionary<int, IIdent> m_SavedDIIdents =
            new Dictionary<int, IIdent>();

        public ExpandDIManager(bool debuggingEnabled)
        {
            IsDebuggingEnabled = debuggingEnabled;
        }

        public bool IsDebuggingEnabled { get; }
        public bool CreateIndexTCS { get; set; }

        public void SaveDIIdent(int originalRefId, IIdent expandedIdent)
        {
            // Dictionary.Add throws ArgumentException if the id is already saved.
            m_SavedDIIdents.Add(originalRefId, expandedIdent);
        }

        public IIdent GetSavedDIIdent(int refId)
        {
            IIdent sikop;
            // A missing id yields null.
            m_SavedDIIdents.TryGetValue(refId, out sikop);
            return sikop;
        }

        public void RemoveSavedDIIdent(int refId)
        {
            // Removing an absent id does nothing.
            m_SavedDIIdents.Remove(refId);
        }

        public void Reset()
        {
            m_SavedDIIdents.Clear();
        }
    }
}
