/*
 * Defines the sink contract as explicit interface members that guard state and then call protected
 * abstract overloads implemented by subclasses. Each AddData first checks that no computation has
 * run, and ComputeRawData marks the computation done whatever its outcome, so data can only be
 * added before the first result is requested. Disposal calls the virtual Dispose(true) and only
 * then records the disposed state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;

using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataSink
{
    /// <summary>
    /// Base class of fingerprint data sinks. Manages disposal and computation state, also provides other convenience functions.
    /// </summary>
    internal abstract class FingerprintDataSinkBase : IFingerprintDataSinkWithResult
    {
        protected FingerprintDataSinkBase()
        {
        }

        #region IFingerprintDataSink Members
        /// <summary>
        /// Subclass AddData overrides are reached only through these guards, so they need not
        /// repeat the check, though some do.
        /// </summary>
        void IFingerprintDataSink.AddData(Byte[] bufferToAdd)
        {
            ThrowIfComputationDone();
            AddData(bufferToAdd);
        }

        void IFingerprintDataSink.AddData(IEnumerable<Stream> buffersToAdd)
        {
            ThrowIfComputationDone();
            AddData(buffersToAdd);
        }

        void IFingerprintDataSink.AddData(SpecializedDataSource dataSource)
        {
            ThrowIfComputationDone();
            AddData(dataSource);
        }

        Byte[] IFingerprintDataSinkWithResult.ComputeRawData()
        {
            try
            {
                return ComputeRawData();
            }
            finally
            {
                // Set in finally, so a subclass that throws during computation still leaves the
                // sink closed to new data.
                m_IsComputationDone = true;
            }
        }
        #endregion

        #region Overridable/overridden members
        protected abstract void AddData(Byte[] bufferToAdd);
        protected abstract void AddData(IEnumerable<Stream> buffersToAdd);
        protected abstract void AddData(SpecializedDataSource dataSource);

        protected abstract Byte[] ComputeRawData();
        #endregion

        #region Disposable pattern-related members
        void IDisposable.Dispose()
        {
            if(IsDisposed)
                return;
            // IsDisposed is set only after Dispose(true) returns; if it throws, the sink stays
            // undisposed and a later Dispose call runs it again.
            Dispose(true);
            IsDisposed = true;
        }

        /// <summary>
        /// Actually performs the disposal. Can be overridden when adding own disposable members but is not mandatory.
        /// </summary>
        /// <param name="isDisposing">If true, managed objects are to be disposed of, otherwise none.</param>
        protected virtual void Dispose(Boolean isDisposing)
        {
        }

        protected Boolean IsDisposed { get; private set; }
        #endregion

        #region Helpers
        protected void ThrowIfComputationDone()
        {
            if(m_IsComputationDone)
                throw new InvalidOperationException("Computation has been finished already! No new data is accepted!");
        }

        protected void ThrowIfDisposed()
        {
            if(IsDisposed)
                throw new ObjectDisposedException("The object has been disposed already and must no longer be used!");
        }

        [Pure]
        protected T ReturnOrThrowIfDisposed<T>(T returnValue) where T : class  // T is not a bool and not null here!
        {
            if(IsDisposed)
                throw new ObjectDisposedException("The object has been disposed already and must no longer be used!");
            return returnValue;
        }

        protected static Int32 CheckForValidBufferLength(Byte[] bufferToCheck)
        {
            // Yields the number of bytes to write, which is the whole array; a null array fails
            // when Length is read.
            Int64 maxLength = bufferToCheck.Length;
            if(maxLength > Int32.MaxValue)
                throw new NotSupportedException("The array has a size larger than can be handled!");
            return maxLength >= 0 ? (Int32)maxLength : 0;
        }

        private Boolean m_IsComputationDone;
        #endregion
    }
}
