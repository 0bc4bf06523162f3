using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    /// <summary>
    /// Contains a functional and a system signature for hardware and software.
    /// <br />
    /// Calculated functional signatures of the following entities are summed up and stored in a FunctionalSignatures.
    /// <list type="bullet">
    ///     <item>FB</item>
    ///     <item>FB-Instanz</item>
    ///     <item>FC</item>
    ///     <item>UDT</item>
    ///     <item>GlobalDB</item>
    /// </list>
    /// </summary>
    internal class FunctionalSignatures : IFunctionalSignatures
    {
        public uint FunctionalOverallSignature { get; }

        public uint FunctionalSoftwareSignature { get; }

        public uint FunctionalHardwareSignature { get; }

        public uint CommunicationPropertiesSignature { get; }

        public uint CommunicationAdressSignature { get; }

        /// <summary>
        /// Only used for EmptySignatures.
        /// </summary>
        private FunctionalSignatures()
        {
            FunctionalOverallSignature = 0;
            FunctionalSoftwareSignature = 0;
            FunctionalHardwareSignature = 0;
            CommunicationPropertiesSignature = 0;
            CommunicationAdressSignature = 0;
        }

        /// <summary>
        /// Takes already calculated values; nothing is checked or derived here.
        /// </summary>
        internal FunctionalSignatures(uint functionalOverallSignature, uint functionalSoftwareSignature, uint functionalHardwareSignature, uint communicationPropertiesSignature, uint communicationAdressSignature)
        {
            FunctionalOverallSignature = functionalOverallSignature;
            FunctionalSoftwareSignature = functionalSoftwareSignature;
            FunctionalHardwareSignature = functionalHardwareSignature;
            CommunicationPropertiesSignature = communicationPropertiesSignature;
            CommunicationAdressSignature = communicationAdressSignature;
        }

        /// <summary>
        /// Shared instance with every signature zero, used where no signatures are present.
        /// </summary>
        internal static IFunctionalSignatures EmptySignatures { get; } = new FunctionalSignatures();
    }
}
