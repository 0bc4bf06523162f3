using Siemens.Welrator.Safety.Core.SignatureService.CompileSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.Functional;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.NonFunctional;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.NonFunctional.Validation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.StorageCalculation.IConnectionDb;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Entities.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Model.Snapshots;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories{
    /// <summary>
    /// Factories functional signature specific objects.
    /// </summary>
    internal interface IFunctionalSignatureFactory{
        #region calculators

        /// <summary>
        /// Create a new <see cref="IPlainFunctionalSignatureCalculator"/> instance which uses the generator-approach.
        /// </summary>
        /// <returns></returns>
        IPlainFunctionalSignatureCalculator CreatePlainFunctionalSignatureCalculator();

        #endregion calculators

        /// <summary>
        /// Get an plain signature instance for a CPU which represents the functional instance.
        /// </summary>
        /// <param name="cpu">CPU address.</param>
        /// <param name="plainTrees">optional fe trees if FeTrees already have been calculated for the given cpu.</param>
        /// <returns>plain signature object.</returns>
        /// ReSharper disable once UnusedMethodReturnValue.Global - used by release companion
        IPlainFunctionalSignature CreatePlainFunctionalSignature(IFCpu cpu,
            IEnumerable<IPlainTree> plainTrees = null);

        /// <summary>
        /// Create a new plain functional signature instance which inits FStorageROM with IV only vlaues.
        /// </summary>
        /// <param name="cpu"></param>
        /// <param name="plainTrees">optional fe trees if FeTrees already have been calculated for the given cpu.</param>
        /// <returns></returns>
        IPlainFunctionalSignature CreatePlainFunctionalSignatureForConvert(IFCpu cpu,
            IEnumerable<IPlainTree> plainTrees = null);


        /// <summary>
        /// Get a coded signature instance for a CPU which represents the functional instance.
        /// </summary>
        /// <param name="cpu">CPU address.</param>
        /// <returns>plain signature object.</returns>
        ICodedFunctionalSignature CreateCodedFunctionalSignature(IFCpu cpu);

        /// <summary>
        /// Creates the functional signatures used by compile service
        /// </summary>
        /// <param name="cpu"></param>
        /// <returns></returns>
        ICompileSignatures CreateCompileSignatures(IFCpu cpu);

        /// <summary>
        /// Factory method to create a FSigValue value factory instance part.
        /// </summary>
        /// <param name="bitWidth"></param>
        /// <returns>Instance part.</returns>
        IFSignatureValueFactory CreateFSignatureValueFactory(FSignatureBitWidth bitWidth);

        /// <summary>
        /// Factory method to create a FSigCrc instance part.
        /// </summary>
        /// <returns>Instance part.</returns>
        IFSignatureCrc CreateFSignatureCrc(
            FSignatureAlgorithm algorithm,
            FSignatureOrderAlgorithm orderAlgorithm,
            bool createContentVisualization = false);

        /// <summary>
        /// Clears the singleton functional signature compiler storage without disposing the object instance
        /// </summary>
        void ClearFunctionalSignatureCompilerStorage();

        /// <summary>
        /// Create a new instance of <see cref="ICompileSignatureInformationBroker"/>
        /// </summary>
        /// <returns></returns>
        ICompileSignatureInformationBroker CreateCompileSignatureInformationBroker();

        /// <summary>
        /// Yields a new instance of <see cref="ISystemSignatureExternalDependencyCalculator"/>
        /// </summary>
        /// <param name="diverseModuleBitAddresses"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        ISystemSignatureExternalDependencyCalculator CreateSystemSignatureExternalDependencyCalculator(
            IDiverseModuleBitAddresses diverseModuleBitAddresses,
            KnowHowProtectedFunctionalSignatureDataVersion version);
        
        /// <summary>
        /// Creates an IFunctionalSignatureKhpSupport instance. It takes no CPU, data version or
        /// module addresses, unlike CreateSystemSignatureExternalDependencyCalculator just above,
        /// so any per-controller input has to reach the returned object through its own members
        /// rather than at creation.
        /// </summary>
        IFunctionalSignatureKhpSupport CreateFunctionalSignatureKhpSupport();

        /// <summary>
        /// Creates a new instance of <see cref="IFSignatureCompensationService"/>
        /// </summary>
        /// <returns></returns>
        IFSignatureCompensationService CreateSignatureCompensationService();
    }
}
