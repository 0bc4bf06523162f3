using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Model.DOLInternal.CompilerInternals
{
    /// <summary>
    /// Shares the local pointers of one code expansion: one pointer per data block number and area,
    /// granted from the start of the block, and one pointer to the temporary data. Each access through
    /// a shared pointer widens its accessed range, so the grant can be sized once everything is expanded.
    /// </summary>
    public sealed class NativeAddressManager
    {
        private readonly Dictionary<Tuple<int, ParameterArea>, NativeAddressInfo> m_DBPointers = new Dictionary<Tuple<int, ParameterArea>, NativeAddressInfo>();
        private readonly List<NativeAddressInfo> m_DBPointerOrder = new List<NativeAddressInfo>();
        private NativeAddressInfo m_TempPointer;

        /// <summary>
        /// The expansion hands in its ident manager; the shared pointers are its idents, created by the
        /// expansion itself.
        /// </summary>
        public NativeAddressManager(IIdentManager identManager)
        {
        }

        /// <summary>
        /// The pointer already granted for the data block and area, its accessed range widened by this
        /// access; null when there is none yet.
        /// </summary>
        public INativeIdent GetAndUpdateLocalPtrForDB(int dbNumber, int offset, int length, bool write, ParameterArea area)
        {
            NativeAddressInfo info;
            if (!m_DBPointers.TryGetValue(Tuple.Create(dbNumber, area), out info))
            {
                return null;
            }

            info.Update(offset, length, write);
            return info.LocalPointer;
        }

        /// <summary>
        /// Keeps the pointer and its grant statement for the data block and area, accessed up to the end
        /// of this access.
        /// </summary>
        public void SetStmntAndLocalPtrForDB(int dbNumber, int offset, int length, bool write, ParameterArea area, INativeIdent localPointer, IPlusStatement initStatement)
        {
            var info = new NativeAddressInfo(localPointer, initStatement, offset + length, write);
            var key = Tuple.Create(dbNumber, area);
            NativeAddressInfo replaced;
            if (m_DBPointers.TryGetValue(key, out replaced))
            {
                m_DBPointerOrder.Remove(replaced);
            }

            m_DBPointers[key] = info;
            m_DBPointerOrder.Add(info);
        }

        /// <summary>
        /// The pointer to the temporary data, its accessed range widened by this access; null when none
        /// was granted yet.
        /// </summary>
        public INativeIdent GeAndUpdatetTempLocalPtr(int offset, int length, bool write, ParameterArea area)
        {
            if (m_TempPointer == null)
            {
                return null;
            }

            m_TempPointer.Update(offset, length, write);
            return m_TempPointer.LocalPointer;
        }

        public void SetStmntAndTempLocalPtr(int offset, int length, bool write, ParameterArea area, INativeIdent localPointer, IPlusStatement initStatement)
        {
            m_TempPointer = new NativeAddressInfo(localPointer, initStatement, offset + length, write);
        }

        /// <summary>
        /// The data block pointers in the order they were granted.
        /// </summary>
        public IList<NativeAddressInfo> GetAccessedDBPointer()
        {
            return m_DBPointerOrder.ToArray();
        }

        /// <summary>
        /// The temporary data pointer, or null when no access went through one.
        /// </summary>
        public NativeAddressInfo GetAccessedLocalPtrForTemp()
        {
            return m_TempPointer;
        }

        /// <summary>
        /// Forgets every shared pointer, for the next expansion.
        /// </summary>
        public void ReleaseAll()
        {
            m_DBPointers.Clear();
            m_DBPointerOrder.Clear();
            m_TempPointer = null;
        }
    }
}
