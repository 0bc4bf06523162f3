using System;
using System.IO;

namespace Siemens.Welrator.PlcLanguages.Fingerprints.DataSources
{
    /// <summary>
    /// Provides a standard implementation of <see cref="IFragmentDataSource"/> used by the fingerprint framework.
    /// </summary>
    public sealed class DefaultFragmentDataSource : SpecializedDataSource
    {
        private readonly Action<Stream> m_WriteDataFunc;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultFragmentDataSource"/> class.
        /// </summary>
        /// <param name="writeDataFunc">The action to create the fingerprint data.</param>
        public DefaultFragmentDataSource(Action<Stream> writeDataFunc)
        {
            m_WriteDataFunc = writeDataFunc;
        }

        /// <summary>
        /// Writes the data to the specified <paramref name="directStream"/>.
        /// </summary>
        /// <param name="directStream"> The a <see cref="Stream"/> to write out your direct data to.</param>
        /// <returns>
        ///     <c>True</c> if the data was written to the specified <paramref name="directStream"/>.
        ///     Otherwise the framework is enforced to write the data to additional streams governed
        ///     by principles of <see cref="IFragmentDataSource"/> and <see cref="IMultiFragmentDataSource"/>.
        /// </returns>
        protected override bool WriteInvariantDataToStream(Stream directStream)
        {
            // The delegate is called without a null check, so a null writeDataFunc only fails here
            // with NullReferenceException.
            m_WriteDataFunc(directStream);
            // This always returns false, even when the delegate wrote data. The framework
            // therefore always goes on to the additional streams as well.
            return false;
        }
    }
}
