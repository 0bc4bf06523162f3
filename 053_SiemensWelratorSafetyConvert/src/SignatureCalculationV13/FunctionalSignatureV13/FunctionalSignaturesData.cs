namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    using System;
    using Siemens.Welrator.Safety.Interface;

    /// <summary>
    /// Container of functional signatures.
    /// </summary>
    /// <typeparam name="T">Type of signature.</typeparam>
    internal class FunctionalSignaturesData<T> : IFunctionalSignaturesData<T> where T : struct 
    {
        /// <inheritdoc />
        public T OverallFunctionalSignature { get; protected set; }

        /// <inheritdoc />
        public T OverallSystemSignature { get; private set; }

        /// <inheritdoc />
        /// <exception cref="System.InvalidOperationException">Thrown because used only in V23 and upwards.</exception>
        public T SoftwareFunctionalSignature
        {
            // These V23-and-later signatures are not calculated for V13, so reading any of them
            // always throws; callers may use only the two overall signatures.
            get { throw new InvalidOperationException(); }
        }

        /// <inheritdoc />
        /// <exception cref="System.InvalidOperationException">Thrown because used only in V23 and upwards.</exception>
        public T SoftwareSystemSignature
        {
            get { throw new InvalidOperationException(); }
        }

        /// <inheritdoc />
        /// <exception cref="System.InvalidOperationException">Thrown because used only in V23 and upwards.</exception>
        public T HardwareFunctionalSignature
        {
            get { throw new InvalidOperationException(); }
        }

        /// <inheritdoc />
        /// <exception cref="System.InvalidOperationException">Thrown because used only in V23 and upwards.</exception>
        public T HardwareSystemSignature
        {
            get { throw new InvalidOperationException(); }
        }

        /// <inheritdoc />
        /// <exception cref="System.InvalidOperationException">Thrown because used only in V23 and upwards.</exception>
        public T CommunicationPropertiesSignature
        {
            get { throw new InvalidOperationException(); }
        }

        /// <inheritdoc />
        /// <exception cref="System.InvalidOperationException">Thrown because used only in V23 and upwards.</exception>
        public T CommunicationAdressSignature
        {
            get { throw new InvalidOperationException(); }
        }

        public FunctionalSignaturesData(T overallFunctionalSignature, T overallSystemSignature)
        {
            // Both values are fixed here; only derived types can change the functional signature
            // later, and the system signature cannot change after construction.
            this.OverallFunctionalSignature = overallFunctionalSignature;
            this.OverallSystemSignature = overallSystemSignature;
        }
    }
}
