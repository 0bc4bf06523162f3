/*
 * Exposes the OPC UA provider identifier accessor to the system signature, yielding one accessor
 * that is created on the first enumeration.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
  internal class OpcUaProviderSystemSignatureIdentifierAccessorPlugin : ISystemSignatureIdentifierAccessorPlugin
  {
    public IEnumerable<IIdentifierAccessor> GetIdentifierAccessors()
    {
      yield return m_OpcUaProviderIdentifierAccessor ?? (IIdentifierAccessor) (m_OpcUaProviderIdentifierAccessor = new OpcUaProviderIdentifierAccessor());
    }

    /// <summary>
    /// Cached, so later enumerations yield the same instance instead of a new one.
    /// </summary>
    private IIdentifierAccessor m_OpcUaProviderIdentifierAccessor;
  }
}
