using System;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface ILibElementGuidExtractor
    {
        Guid GetVersionGuidOfLibraryBlock(Simatic.Safety.Interface.FOM.IFBlock libraryBlock);
    }
}
