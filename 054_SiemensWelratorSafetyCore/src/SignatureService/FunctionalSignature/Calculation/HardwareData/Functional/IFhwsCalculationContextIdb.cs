using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.Functional
{
    // currently this only one this information is required - so not relevant for now to go for a widther concept - but most likely it will be just weird to extend it (for datomation, commenManagement, safelibrary  and application for )
    internal interface IFhwsCalculationContextIdb : IFhwsCalculationContext
    {
        /// <summary>
        /// Check HasDriverInstanceDataBlock before reading this.
        /// </summary>
        IFInstanceDataBlock DriverInstanceDataBlock { get; }

        bool HasDriverInstanceDataBlock { get; }

        /// <summary>
        /// Knowing this object is the required to get all code information - means it its MLLU enhanced / EniPorso solution safely used when files used from a library
        /// Most likely it should always be present
        /// </summary>
        IBlockEvtalinble BlockEvtalinble { get; }


        /// <summary>
        /// Check this before reading BlockEvtalinble.
        /// </summary>
        bool HasBlockEvtalinble { get; }
    }
}
