namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    using System;

    using Siemens.Welrator.Safety.Interface.SignatureService;

    /// <summary>
    /// Sets the functional signature version used for calculation until disposed
    /// </summary>
    internal class FSignatureCalculationVersion : IDisposable
    {
        /// <summary>
        /// The version is kept in a static property, so it applies to every calculation in the
        /// process until this instance is disposed; nested or parallel scopes overwrite each other.
        /// </summary>
        public FSignatureCalculationVersion(FunctionalSignatureVersion fSignatureVersion)
        {
            CurrentVersion = fSignatureVersion;
        }

        /// <summary>
        /// Disposes instance. Resets current version to default version.
        /// </summary>
        public void Dispose()
        {
            // Resets to Current rather than to the version that was active before this scope.
            CurrentVersion = FunctionalSignatureVersion.Current;
        }

        /// <summary>
        /// Current version
        /// </summary>
        public static FunctionalSignatureVersion CurrentVersion { get; private set; } =
            FunctionalSignatureVersion.Current;
    }
}
