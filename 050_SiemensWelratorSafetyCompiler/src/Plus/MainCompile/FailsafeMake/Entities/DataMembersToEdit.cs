/*
 * Scopes a batch edit of a block interface. The constructor calls BeginInit and Dispose calls
 * EndInit, while enumeration hands out the given data members unchanged. Create it in a using
 * block so EndInit runs even when an exception is thrown.
 */
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class DataMembersToEdit : IDataMembersToEdit
    {
        private readonly IEnumerable<ICompileInterfaceMember> m_DataMembers;
        private readonly IBlockInterface m_BlockInterfaceForTransaction;
        /// <summary>
        /// Ensures EndInit is called only once when Dispose runs more than once.
        /// </summary>
        private bool m_Disposed;

        public DataMembersToEdit(IEnumerable<ICompileInterfaceMember> dataMembers, IBlockInterface blockInterfaceForTransaction)
        {
            m_DataMembers = dataMembers;
            m_BlockInterfaceForTransaction = blockInterfaceForTransaction;
            m_BlockInterfaceForTransaction.BeginInit();
        }

        public void Dispose()
        {
            if (m_Disposed == false)
            {
                m_Disposed = true;
                m_BlockInterfaceForTransaction.EndInit();
            }
        }

        public IEnumerator<ICompileInterfaceMember> GetEnumerator()
        {
            // Delegates to the stored sequence; enumerating still works after Dispose.
            return m_DataMembers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
