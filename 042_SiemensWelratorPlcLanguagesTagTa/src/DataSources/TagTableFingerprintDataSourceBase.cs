/*
 * Common base for tag table fingerprint sources. It stores a non-null input sequence, forwards the
 * interface ProvideData call to the derived implementation, and exposes an optional
 * VersionInfoProvider whose Version and Changeset it passes through.
 */
using Siemens.Welrator.PlcLanguages.Fingerprints;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.DataSources
{
    internal abstract class TagTableFingerprintDataSourceBase<T> : IFingerprintDataSource, IFingerprintDataSourceVersionProvider, IVersionInfoProvider
    {
        #region Fields

        private readonly IEnumerable<T> m_EnumerableInputData;

        #endregion


        #region Constructors and destructors

        /// <summary>
        /// Only the sequence reference is checked, not its elements; the sequence is enumerated
        /// later, each time a derived ProvideData runs.
        /// </summary>
        protected TagTableFingerprintDataSourceBase(IEnumerable<T> inputData)
        {
            if (inputData == null)
            {
                throw new ArgumentNullException(nameof(inputData), "The parameter must not be NULL!");
            }

            m_EnumerableInputData = inputData;
        }

        #endregion


        #region Properties

        public IVersionInfoProvider VersionInfoProvider { get; set; }

        #endregion


        #region Methods

        /// <summary>
        /// Explicit implementation: the interface call goes straight to the derived class's
        /// protected ProvideData.
        /// </summary>
        FingerprintDataProviderResult IFingerprintDataSource.ProvideData(IFingerprintDataSink dataSink)
        {
            return ProvideData(dataSink);
        }

        Version IVersionInfoProvider.Version => VersionInfoProvider?.Version;

        /// <summary>
        /// With no provider set, Version is null and Changeset is 0.
        /// </summary>
        ulong IVersionInfoProvider.Changeset => VersionInfoProvider?.Changeset ?? 0;

        #endregion

        #region Protected methods & properties

        protected abstract FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink);
        
        protected IEnumerable<T> InputData => m_EnumerableInputData; 
        #endregion
    }
}
