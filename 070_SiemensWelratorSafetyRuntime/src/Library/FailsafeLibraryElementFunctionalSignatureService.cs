using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Runtime.Library
{
    /// <summary>
    /// Provides a service which is able to set the functional signature to a library block
    /// </summary>
    internal class FailsafeLibraryElementFunctionalSignatureService : AbstractDlc, IFailsafeLibraryElementFunctionalSignatureService
    {
        #region Properties
        /// <summary>
        /// Gets the lib <see cref="ILibraryKnowHowPlus"/> know how.
        /// </summary>
        /// <value>
        /// The lib know how plus.
        /// </value>
        [SuppressMessage("ReSharper", "SuspiciousTypeConversion.Global", Justification = "Known and safe cast")]
        private ILibraryKnowHowPlus LibKnowHowPlus => Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus;
        #endregion

        #region Methods

        /// <summary>
        /// Transfers the functional signatures of a library code block to the failsafe library code block representation
        /// </summary>
        /// <param name="codeBlock">The code block which should be converted to a <see cref="IFBlock"/> so it can be used with the system</param>
        void IFailsafeLibraryElementFunctionalSignatureService.SetFunctionalSignature(IIECPLObject codeBlock)
        {
            TransferFunctionalSignature(codeBlock);
        }

        /// <summary>
        /// Transfers the functional signature of a library code block to a failsafe library block
        /// </summary>
        /// <param name="codeBlock">library code block</param>
        private void TransferFunctionalSignature(IIECPLObject codeBlock)
        {
            // The version guid is upper-cased with the invariant culture so that the know-how
            // lookup key matches regardless of the current culture.
            var functionalSignature = LibKnowHowPlus.GetFunctionalSignatureByExtName(codeBlock.PlcLibraryInfo.VersionGuid.ToString().ToUpper(CultureInfo.InvariantCulture),
                                                                                     codeBlock.Header.HeaderName);
            // The signature is written onto the failsafe view of the same core object, so the
            // library block itself carries the value.
            FailsafeObjectFactory.Create<IFBlock>(codeBlock.CoreObject).GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value = functionalSignature;
        }
        #endregion Methods

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="FailsafeLibraryElementFunctionalSignatureService"/> class.
        /// </summary>
        private FailsafeLibraryElementFunctionalSignatureService()
        {
        }
        #endregion Constructor

        /// <summary>
        /// Called after the DLC has been attached to the system.
        /// </summary>
        ///
        /// <remarks> Usually this is the place to register interfaces. </remarks>
        protected override void OnPostAttach()
        {
            // Has to be registered here because LibKnowHowPlus resolves the factory on every
            // access.
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
        }
    }
}
