/*
 * Declares how names are built: cover schema and diagnostic cover schema names come from a schema
 * selector, and provider instance names come either from provider data or from a namespace URI
 * plus a NodeId.
 */
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.OpcUa.Base.Types;

namespace Siemens.Welrator.Safety.OpcUa.Server.Compile
{
  public interface IProviderNameGenerator
  {
    string GetProviderCoverSchemaName(ISchemaSelector schemaSelector);
    string GetDiagnosticProviderCoverSchemaName(ISchemaSelector schemaSelector);
    string GetProviderInstanceName(IProviderData provider);
    /// <summary>
    /// This overload derives the instance name from a namespace URI and NodeId instead of an
    /// IProviderData object.
    /// </summary>
    string GetProviderInstanceName(string namespaceUri, NodeId uaNodeId);
  }
}
