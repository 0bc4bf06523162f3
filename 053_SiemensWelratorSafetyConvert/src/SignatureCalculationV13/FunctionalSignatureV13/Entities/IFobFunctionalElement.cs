/*
 * Element for an F organisation block. It is a container that enumerates the block elements under
 * it, belongs to a runtime group tree and carries its own FOB signature. Block elements can be
 * checked by name, and data block elements can be fetched directly by name.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Interface.FOM;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    /// <summary>
    /// It is an IBlockFunctionalElement and also enumerates them, so it lists block elements
    /// besides being one.
    /// </summary>
    internal interface IFobFunctionalElement : IContainerFunctionalElement, IEnumerable<IBlockFunctionalElement>, IBlockFunctionalElement
    {
        IRuntimegroupFETree RuntimegroupTree { get; }

        IFOrganisationBlock FOrganisationBlock { get; }

        IFSignatureValue FobSignature { get; }

        void Initialize(FunctionalElementType feType, int validSignatures, string baseName, IFOrganisationBlock fobBlock);

        bool ContainsBlockFEWithName(string name);

        IDataBlockFunctionalElement GetDataBlockFEByName(string name);
    }
}
