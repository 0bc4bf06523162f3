/*
 * Finds the failsafe program data member named by an OPC UA provider's safety data mapping, using
 * the provider of the IOpcUaProviderCoverBlockInfoAccessor in the identifier context; the return
 * value tells whether it was found.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
  internal class OpcUaProviderDataIdbIdentifierDetermination : BaseOpcUaDataIdbIdentifierDetermination
  {
    protected override bool GetSafetyDataIdbDataMember(
      IIdentifierContext context,
      out IFDataMember fDataMember)
    {
      IFOpcUaProvider opcUaProvider = context.GetContextObject<IOpcUaProviderCoverBlockInfoAccessor>().GetOpcUaProvider();
      // The lookup runs from the provider's schema through its F-block and F-CPU to the failsafe
      // program.
      return opcUaProvider.Schema.FBlock.FCpu.FailsafeProgram.TryFindDataMember(opcUaProvider.ObjectMapping.SafetyData, out fDataMember);
    }
  }
}
