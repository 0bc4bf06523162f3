/*
 * Reports whether a data block is used, its name, and an information provider for it.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal interface IDataBlockAccessor
    {
        IDataBlockInformationProvider GetDataBlockInformationProvider();
        bool UsesDataBlock { get; }

        string DataBlockName { get; }
    }
}
