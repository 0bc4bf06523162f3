/*
 * Starts a bulk operation on the given service when it is constructed and stops it on the first
 * Dispose, so a using block around a series of calls keeps them inside one bulk operation.
 */
using System;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Additionals
{
    internal sealed class Bulking : IDisposable
    {
        private bool m_Disposed;
        private readonly IBulkService m_BulkService;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls stop the bulk operation only once.
            if (!m_Disposed)
            {
                m_BulkService.StopBulkOperation();
                m_Disposed = true;
            }
        }

        internal Bulking(IBulkService bulkService)
        {
            if (bulkService == null)
                throw new ArgumentNullException("bulkService");
            m_BulkService = bulkService;
            m_BulkService.StartBulkOperation();
        }
    }
}
