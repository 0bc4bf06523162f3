/*
 * Joins the base cover block info accessor and the core IBlockInfoAccessor into one type and adds
 * a getter for an IFOpcUaProvider.
 */
namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
  internal interface IOpcUaProviderCoverBlockInfoAccessor :
    Base.FunctionalSignature.IBaseOpcUaCoverBlockInfoAccessor,
    Core.SignatureService.FunctionalSignature.ElementCreation.IBlockInfoAccessor
  {
    IFOpcUaProvider GetOpcUaProvider();
  }
}
