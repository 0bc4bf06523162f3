/*
 * Bundles the four factories that JumpCorrectionWiringBase copies out in its constructor, so each
 * wiring takes one argument.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements
{
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
    using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements;

    /// <summary>
    /// Assign all properties before passing the bundle to a wiring constructor; changes made
    /// afterwards are not seen by that wiring.
    /// </summary>
    internal class JumpCorrectionWiringFactories
    {
        #region Properties

        public IInterfaceValueFactory InterfaceValueFactory { get; set; }
        public ICodedProtectionValueFactory CodedProtectionValueFactory { get; set; }
        public IIdentifierMappingFactory IdentifierMappingFactory { get; set; }
        public ISupplementCachingFailsafeObjectFactory SupplementCachingFailsafeObjectFactory { get; set; }

        #endregion Properties
    }
}
