/*
 * Creates the server model and, per IFCpu, the compile-time generators. Only the provider cover
 * generator takes a uint safety data signature. Both cover generators take a schema selector and a
 * keepBlockEditable flag, while the block generator and the block numbers finder need only the
 * IFCpu.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Server.Compile;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
  internal interface IServerFactory
  {
    IServerModel CreateServerModel();

    IProviderCoverGenerator CreateProviderCoverGenerator(IFCpu fCpu, ISchemaSelector schemaSelector, uint safetyDataSignature, bool keepBlockEditable);

    IDiagnosticCoverGenerator CreateDiagnosticCoverGenerator(IFCpu fCpu, ISchemaSelector schemaSelector, bool keepBlockEditable);

    IProviderBlockGenerator CreateProviderBlockGenerator(IFCpu fCpu);

    ICompileBlockNumbersFinder CreateCompileBlockNumbersFinder(IFCpu fCpu);
  }
}
