/*
 * Does nothing during a server compile: both callbacks set a null output, the finish callback
 * always reports Ok, and the node filter is empty, so no node ids are returned for the compile.
 */
using System.Collections.Generic;
using System.Linq;
using OpcUa.Itf.Interfaces.ProductExtension;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;

namespace Siemens.Welrator.Safety.OpcUa.Server.Compile
{
  internal class IdleCompileExtension : IOpcUaServerCompileExtension
  {
    public void ServerCompileStarted(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> outputData)
    {
      outputData = null;
    }

    public OpcUaFeedbackResult ServerCompileFinished(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> outputData)
    {
      outputData = null;
      return OpcUaFeedbackResult.From(OpcUaCheckState.Ok);
    }

    public IEnumerable<string> NodeFilter => Enumerable.Empty<string>();
  }
}
