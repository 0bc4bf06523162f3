namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13
{
    using System;
    using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// Service to calculate FVs, FSs and user FGs.
    /// </summary>
    internal class PlainFunctionalSignatureServiceV13 : AbstractDlc, IPlainFunctionalSignatureServiceV13
    {
        #region Constant and static fields

        /// <summary>
        /// The plugin ID.
        /// </summary>
        public const string DlcId = "Siemens.Welrator.Safety.Convert.SignatureCalculationV13.PlainFunctionalSignatureServiceV13";

        #endregion Constant and static fields

        /// <summary>
        /// Initializes a new instance of the <see cref="PlainFunctionalSignatureServiceV13"/> class. 
        /// This constructor is private, because this class will only be instantiated by the DLC manager.
        /// </summary>
        private PlainFunctionalSignatureServiceV13()
        {
        }

        #region Dlc method overrides

        /// <inheritdoc />
        protected override void OnPostAttach()
        {
            // The V13 factory is registered on attach, so both calculation methods depend on this
            // registration.
            this.Register<IFunctionalSignatureFactory, FunctionalSignatureFactoryV13>();
        }
        #endregion

        /// <inheritdoc />
        public IFunctionalSignaturesBlockData<uint> CalculateBlockSignatures(IFCpu fCpu)
        {
            // Each call resolves the factory and creates a new signature calculator for this CPU;
            // no state is kept between calls.
            return this.Resolve<IFunctionalSignatureFactory>()
                .CreatePlainFunctionalSignature(fCpu)
                .CalculateBlockSignatures(fCpu);
        }

        /// <inheritdoc />
        public uint CalculateDriverIdbSignature(IFInstanceDataBlock idb)
        {
            // The calculator is created for the CPU that owns the instance block, so idb must not
            // be null and must have its FCpu set.
            return this.Resolve<IFunctionalSignatureFactory>()
                .CreatePlainFunctionalSignature(idb.FCpu)
                .CalculateDriverIdbSignature(idb);
        }
    }
}
