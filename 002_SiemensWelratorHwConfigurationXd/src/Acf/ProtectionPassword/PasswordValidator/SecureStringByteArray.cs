/*
 * Copies a SecureString's characters into a pinned managed byte array that GetData exposes and
 * Dispose wipes; pinning stops the garbage collector from moving the array and leaving stray
 * copies.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator
{
    internal class SecureStringByteArray : IDisposable
    {
        private readonly byte[] m_Bytes;
        private GCHandle m_BytesPinned;

        private bool m_Disposed;

        internal SecureStringByteArray(SecureString secureString)
        {
            m_Bytes = GetBytes(secureString);
            m_BytesPinned = GCHandle.Alloc(m_Bytes, GCHandleType.Pinned);
        }

        ~SecureStringByteArray()
        {
            Dispose(false);
        }

        internal byte[] GetData()
        {
            return m_Bytes;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private static byte[] GetBytes(SecureString secureString)
        {
            var globalAllocPtr = Marshal.SecureStringToBSTR(secureString);

            // A BSTR keeps its byte length in the four bytes just before the pointer, so three
            // UTF-16 characters give 6.
            var size = Marshal.ReadInt32(globalAllocPtr, -4);
            var result = new byte[size];
            Marshal.Copy(globalAllocPtr, result, 0, size);
            // The unmanaged copy is zeroed and freed once its bytes are in the array.
            Marshal.ZeroFreeBSTR(globalAllocPtr);

            return result;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (m_Disposed)
            {
                return;
            }

            // Only an explicit Dispose zeroes the array; the finalizer path just releases the pin.
            if (disposing)
            {
                for (var i = 0; i < m_Bytes.Length; ++i)
                {
                    m_Bytes[i] = 0;
                }
            }

            m_BytesPinned.Free();
            // Repeated calls return early, so the handle is freed once.
            m_Disposed = true;
        }
    }
}
