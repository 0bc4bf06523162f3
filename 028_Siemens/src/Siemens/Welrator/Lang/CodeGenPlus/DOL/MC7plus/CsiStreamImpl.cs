/*
 * Wraps a native encoder and tag behind a write-only Stream. Encoded bytes reach the caller's
 * stream through WriteOutput, and GetMac copies a 16-byte value out of the tag. Explicit disposal
 * runs FinishOutput, which calls Module1.auf on the encoder, flushes, drops the output stream and
 * then releases both native objects. The finalizer path only releases the native objects. Once
 * FinishOutput has run, both pointers and m_Output are null, so a second call finds nothing left
 * to do.
 */
namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.MC7plus
{
    using System;
    using System.IO;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

    unsafe internal partial class CsiStreamImpl : CsiStream
    {
        /// <summary>
        /// Cleared by FinishOutput right after the flush, which is what stops a later FinishOutput
        /// from flushing a second time.
        /// </summary>
        private Stream m_Output;
        private TagUm* m_Tag;
        private CsiEncoderUm* m_Encoder;
        /// <summary>
        /// Set only when FinishOutput found an encoder, and it stays true after the encoder pointer
        /// has been released.
        /// </summary>
        private bool m_Finalized;

        /// <summary>
        /// Each pointer is handled only when non-null and is set to null afterwards, so a repeated
        /// call from either Dispose path does nothing.
        /// </summary>
        private void ReleaseNativeObjects()
        {
            if (m_Encoder != null) {

                fixed (CsiEncoderUm** pp_Encoder = &this.m_Encoder) {
                    Module1.auf(*pp_Encoder);
                }

                fixed (CsiEncoderUm** pp_Encoder = &this.m_Encoder) {
                    Module1.delete(*pp_Encoder, 32ul);
                }

                m_Encoder = null;
            }

            if (m_Tag != null) {
                fixed (TagUm** pp_Tag = &this.m_Tag) {
                    Module1.delete(*pp_Tag, 16ul);
                }

                m_Tag = null;
            }
        }

        // Write byte buffer to our output stream

        private void WriteOutput(byte* ptr, uint count)
        {
            // Stream.Write needs a managed array, so count bytes are first copied from native
            // memory into a fresh one; a count of zero writes nothing.
            byte[] bytes = new byte[(int) count];

            IntPtr p = new IntPtr(ptr);
            Marshal.Copy(p, bytes, 0, (int) count);
            m_Output.Write(bytes, 0, (int) count);

            // Keeps this instance reachable until the write has returned, so the collector cannot
            // finalize it while ptr is still being read.
            GC.KeepAlive(this);
        }

        private void FinishOutput()
        {
            if (m_Encoder != null) {
                fixed (CsiEncoderUm** pp_Encoder = &this.m_Encoder) {
                    Module1.auf(*pp_Encoder);
                }

                m_Finalized = true;
            }
    
            if (m_Output != null) {
                // The flush happens while m_Output is still set; only afterwards is the reference
                // dropped.
                this.Flush();
    
                m_Output = null;
            }
    
            ReleaseNativeObjects();
        }
        
        public override byte[] GetMac()
        {
            // Every call returns a new array, so a caller may keep or change it without affecting
            // the tag's memory.
            byte[] retVal = new byte[16];

            IntPtr source;
            source = new IntPtr(Module1.aud(m_Tag));
            Marshal.Copy(source, retVal, 0, 16);

            GC.KeepAlive(this);

            return retVal;
        }

        #region System.IO.Stream overrides

        public override bool CanWrite
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return true;
            }
        }

        public override bool CanRead
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { 
                return false;
            }
        }

        public override bool CanSeek
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return false;
            }
        }

        /// <summary>
        /// Length, Position, Read, Seek and SetLength all throw the same NotSupportedException, in
        /// line with CanRead and CanSeek returning false.
        /// </summary>
        public override long Length
        {
            get {
                throw new NotSupportedException("Write only stream");
            }
        }

        public override long Position
        {
            get { 
                throw new NotSupportedException("Write only stream");
            }
            set {
                throw new NotSupportedException("Write only stream");
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException("Write only stream");
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException("Write only stream");
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException("Write only stream");
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            // Explicit disposal may still use the managed m_Output, so the full FinishOutput path
            // runs; base.Dispose sits in finally so it runs even if finishing throws.
            if (A_0) {
                try {
                    FinishOutput();
                }
                finally {
                    base.Dispose(true);
                }
            }
            else {
                // The finalizer path frees only native memory and leaves m_Output alone, since
                // that managed object may already have been finalized.
                try {
                    ReleaseNativeObjects();
                }
                finally {
                    base.Dispose(false);
                }
            }
        }

        #endregion
    }
}
