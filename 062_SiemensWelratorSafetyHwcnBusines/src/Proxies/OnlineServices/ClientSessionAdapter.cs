/*
 * Wraps a ClientSession so that callers can read and write variable subranges by address list and
 * get plain integer codes back: 0 on success and 20480 on any failure, including when no session
 * is present. A read goes through a temporary Value: its bytes are pulled out and then the Value
 * is disposed. A write sends a Value that the caller supplies, and the factory methods hand out
 * new Blob and Value objects for building one. After Dispose, the session field is null, so both
 * remote calls return 20480 without touching it.
 */
using System;
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.OnlineServices
{
    internal class ClientSessionAdapter : IClientSessionAdapter, IDisposable
    {
        private ClientSession m_ClientSession;
        private Boolean m_IsDisposed;

        internal ClientSessionAdapter(ClientSession clientSession)
        {
            m_ClientSession = clientSession;
        }

        /// <summary>
        /// dataRecord is filled only when both the remote read and the byte extraction succeed; on
        /// any other outcome it stays null and 20480 is returned.
        /// </summary>
        public int GetVariableSubrangeRemote(Rid rid, UInt32[] addressList, out byte[] dataRecord)
        {
            int result = 20480;
            dataRecord = null;

            if (m_ClientSession == null)
            {
                return result;
            }

            // -1 seeds the by-ref length; the length the session reports back is not used.
            int actualDataLength = -1;
            Value value = new Value();

            try
            {
                Error managedError = m_ClientSession.GetVariableSubrangeRemote(rid, addressList, ref value, ref actualDataLength);
                if (managedError.Succeeded)
                {
                    byte[] byteData = null;
                    Error managedValueError = value.GetValue(ref byteData);
                    if (managedValueError.Succeeded)
                    {
                        result = 0;
                        dataRecord = byteData;
                    }
                }
            }
            finally
            {
                // Disposed on every exit, whether the read returns or an exception escapes.
                value.Dispose();
            }

            return result;
        }

        public int SetVariableSubrangeRemote(Rid rid, UInt32[] addressList, Value value)
        {
            int result = 20480;

            if (m_ClientSession == null)
            {
                return result;
            }

            int actualDataLength = -1;
            // The byte argument is always 1 here, and the returned actual length is ignored;
            // success depends only on the Error.
            Error managedError = m_ClientSession.SetVariableSubrangeRemote(rid, addressList, value, (byte)1, ref actualDataLength);
            if (managedError.Succeeded)
            {
                result = 0;
            }

            return result;
        }

        public Blob CreateOMSBlob()
        {
            return new Blob();
        }

        public Value CreateOMSValue()
        {
            return new Value();
        }

        /// <summary>
        /// Reduces a managed Error to its Succeeded flag, so callers can test results of Values
        /// they built themselves.
        /// </summary>
        public bool VerifyManagedError(Error setValueError)
        {
            return setValueError.Succeeded;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// m_IsDisposed makes repeat calls no-ops; the disposing flag is never checked, so the
        /// session is released either way.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!m_IsDisposed)
            {
                if (m_ClientSession != null)
                {
                    m_ClientSession.Dispose();
                    m_ClientSession = null;
                }

                m_IsDisposed = true;
            }
        }
    }
}
