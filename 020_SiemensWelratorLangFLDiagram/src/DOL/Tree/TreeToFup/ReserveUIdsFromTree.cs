/*
 * Keeps the net UIDs reserved under the tree's root marked as reserved in the net until this
 * object is disposed. The constructor collects them from the tree root and registers them with the
 * net. Dispose removes that same list, so the reservations last from construction until Dispose is
 * called.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.TreeToFup
{
    /// <summary>
    /// reserve uids in this object using, afer leaving the object these uids will be removed.
    /// </summary>
    internal sealed class ReserveUIdsFromTree : IDisposable
    {
        /// <summary>
        /// Set on the first Dispose so that later calls return early and never remove the UIDs
        /// twice.
        /// </summary>
        private bool m_Disposed;
        private DOLPrivate.FLDInterface.IFLDNet m_Net;
        private DOLPrivate.FLDInterface.IFLDTree m_Tree;
        /// <summary>
        /// The same list is passed to set and to remove, so disposal undoes exactly what the
        /// constructor added; a null or empty list skips both calls.
        /// </summary>
        private IList<int> m_ReserveNetUID;

        public ReserveUIdsFromTree(DOLPrivate.FLDInterface.IFLDNet net, DOLPrivate.FLDInterface.IFLDTree tree)
        {
            //
            // check parameters.
            //
            if (net == null)
            {
                throw new System.ArgumentNullException("net");
            }
            if (tree == null)
            {
                throw new System.ArgumentNullException("tree");
            }

            m_Net = net;
            m_Tree = tree;

            //
            // collect uids which are reserved in tree.
            //
            m_ReserveNetUID = m_Net.CollectReservedNetUIDsFromRoot(m_Tree.Root);

            //
            // save reserved uids in fld.
            //
            if (m_ReserveNetUID != null
                && m_ReserveNetUID.Count > 0)
            {
                m_Net.SetReservedNetUIDs(m_ReserveNetUID);
            }
        }

        private void Dispose(bool disposing)
        {
            if (m_Disposed)
            {
                return;
            }

            // When disposing is false nothing is removed, yet the object is still marked disposed.
            if (disposing &&
                    m_Net != null)
            {
                //
                // remove reserved uids in fld.
                //
                if (m_ReserveNetUID != null
                    && m_ReserveNetUID.Count > 0)
                {
                    m_Net.RemoveReservedNetUIDs(m_ReserveNetUID);
                }
            }

            m_Disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }
    }
}
