using Siemens.Welrator.Hwcn.Itf;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
    /// <summary>
    /// Implementation of <see cref="IPlainFunctionalSignatureExtensionContext"/>
    /// </summary>
    /// <seealso cref="Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension.FunctionalSignatureExtensionContext" />
    class PlainFunctionalSignatureExtensionContext : FunctionalSignatureExtensionContext, IPlainFunctionalSignatureExtensionContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlainFunctionalSignatureExtensionContext"/> class.
        /// </summary>
        /// <param name="functionalSignatureBlFactory">The functional signature business logic factory.</param>
        /// <param name="sourceTreeProvider">The source tree provider for all safety blocks.</param>
        public PlainFunctionalSignatureExtensionContext(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory, ISourceTreeProvider sourceTreeProvider)
            : base(functionalSignatureBlFactory, sourceTreeProvider)
        {
        }

        /// <summary>
        /// Gets the functional signature factory used to create business objects.
        /// </summary>
        public IPlainFunctionalSignatureBlFactory PlainFunctionalSignatureBlFactory
        {
            // The constructor only accepts an IPlainFunctionalSignatureBlFactory and hands it to
            // the base, so this downcast is expected to succeed. Because it uses "as", a factory
            // of any other type in the base property yields null here rather than an
            // InvalidCastException, so callers should not assume non-null.
            get { return FunctionalSignatureBlFactory as IPlainFunctionalSignatureBlFactory; }
        }
    }
}
