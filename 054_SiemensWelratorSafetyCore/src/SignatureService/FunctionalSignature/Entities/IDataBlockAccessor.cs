/*
 * Says whether a data block is used, and gives its name and an information provider.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
  internal interface IDataBlockAccessor
  {
    IDataBlockInformationProvider GetDataBlockInformationProvider();

    bool UsesDataBlock { get; }

    string DataBlockName { get; }
  }
}
