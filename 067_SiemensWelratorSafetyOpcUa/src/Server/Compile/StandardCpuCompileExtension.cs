/*
 * Handles a server compile for a standard, non-fail-safe CPU. At compile start it only records
 * whether the input carried any UA objects. At compile finish it reports a warning that a standard
 * CPU is not supported when that flag is set, and otherwise Ok. Because the flag set at start is
 * read at finish, the start call must come first. Reset changes the CPU that later warnings refer
 * to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpcUa.Itf.Interfaces.ProductExtension;
using OpcUa.Itf.Interfaces.Services;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using Siemens.Welrator.OpcUa.BusinessLogic;

namespace Siemens.Welrator.Safety.OpcUa.Server.Compile
{
  internal class StandardCpuCompileExtension : IOpcUaServerCompileExtension
  {
    private static string[] s_NodeFilter = new string[] { string.Format("ns={0};i={1}", "http://opcfoundation.org/UA/Safety", 1003u) };

    private IUnspecificCpu m_UnspecificCpu;
    private readonly ICommandProcessor m_CommandProcessor;
    private bool m_StandardPlcUsesOpcUaSafety;
    public IEnumerable<string> NodeFilter => s_NodeFilter;

    public StandardCpuCompileExtension(IUnspecificCpu unspecificCpu, ICommandProcessor commandProcessor)
    {
      this.m_UnspecificCpu = unspecificCpu;
      m_CommandProcessor = commandProcessor;
    }

    public void Reset(IUnspecificCpu cpu)
    {
      this.m_UnspecificCpu = cpu;
    }

    /// <summary>
    /// A missing "UaObjects" key throws from the dictionary indexer; a non-list value or an empty
    /// list clears the flag.
    /// </summary>
    public void ServerCompileStarted(IReadOnlyDictionary<string, object> input, out IReadOnlyDictionary<string, object> output)
    {
      output = null;

      if (input == null)
        throw new ArgumentNullException(nameof(input));

      var uaObjects = input?["UaObjects"] as List<UaObject>;
      m_StandardPlcUsesOpcUaSafety = uaObjects != null && uaObjects.Any();
    }

    public OpcUaFeedbackResult ServerCompileFinished(IReadOnlyDictionary<string, object> input, out IReadOnlyDictionary<string, object> output)
    {
      output = null;

      if (input == null)
        throw new ArgumentNullException(nameof(input));

      // The warning carries a location navigator to the CPU's entry and the CPU name as its
      // message parameter.
      if(m_StandardPlcUsesOpcUaSafety)
      {
        return OpcUaFeedbackResult.From(OpcUaCheckState.Warning, OpcUaFeedbackMeta.From(
          "OpcFeedback",
          OpcFeedbackMessage.S7FOPC_StandardCpuIsNotSupported.ToString(),
          FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(m_UnspecificCpu)
            .GetLocationNavigator(m_CommandProcessor, PathObject.CreatePathObjectForEntry(m_UnspecificCpu)),
          m_UnspecificCpu.Name));
      }

      return OpcUaFeedbackResult.From(OpcUaCheckState.Ok);
    }
  }
}
