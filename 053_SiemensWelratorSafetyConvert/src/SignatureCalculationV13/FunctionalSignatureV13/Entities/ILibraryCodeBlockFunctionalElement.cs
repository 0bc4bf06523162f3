using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    /// <summary>
    /// represents a library code based blocktype funcitonal element (equivalent to IFcCodeBlockFunctionalElement but can do none of the followin: call other blocks (FB, FC), has datavariables's, uses ENO or an organisationblock must not be an fob or safetycode module)
    /// </summary>
    internal interface ILibraryCodeBlockFunctionalElement : IBlockFunctionalElement
    {
        void Initialize(FunctionalElementType feType, int validSignatures, IFLibraryBlock sourceBlock);
    }
}
