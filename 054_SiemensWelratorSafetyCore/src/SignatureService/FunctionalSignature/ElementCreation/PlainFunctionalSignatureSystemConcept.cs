using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    /// <summary>
    /// Class which offers generic information about the plain functional signature system-concept.
    /// </summary>
    internal class PlainFunctionalSignatureSystemConcept : IFunctionalSignatureSystemConcept
    {
        /// <summary>
        /// Determines whether the given data block is an access to the functional signature system concept.
        /// </summary>
        /// <param name="dataBlock">The data block to check.</param>
        /// <returns><c>true</c> if the data block is an instance data block of one of the system concept access groups; otherwise <c>false</c>.</returns>
        public bool IsAccessToSystemConcept(IFDataBlock dataBlock)
        {
            // The data block must be an instance data block and also belong to one of the six
            // access groups; a group match alone is not enough.
            return dataBlock.FBlockExtension.Role == BlockMainRole.DataBlockInstance && (dataBlock.FBlockExtension.Group == BlockGroup.access_RuntimeGroup
                                                                        || dataBlock.FBlockExtension.Group == BlockGroup.access_SafetyParameter
                                                                        || dataBlock.FBlockExtension.Group == BlockGroup.access_RuntimeUserProgram
                                                                        || dataBlock.FBlockExtension.Group == BlockGroup.access_SafetyControl
                                                                        || dataBlock.FBlockExtension.Group == BlockGroup.access_BlockLauncher
                                                                        || dataBlock.FBlockExtension.Group == BlockGroup.access_SafetyMode);
        }

        public PlainFunctionalSignatureSystemConcept()
        {
        }
    }
}
