using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.Printing;
using Siemens.Welrator.Safety.OpcUa.Client;
using Siemens.Welrator.Safety.OpcUa.Server;

namespace Siemens.Welrator.Safety.OpcUa.Shared.Interface
{
    /// <summary>
    /// Finds what the printout of a CPU's safety OPC UA communication has to note: each of its providers and
    /// consumers that the safety program uses dynamically (their SNode ID may then hold run time values), one note
    /// a row with the object's name, the short note and its explanation.
    /// </summary>
    public class PrintDataChecker
    {
        public IEnumerable<Dictionary<string, string>> ReportSafetyNotes(IFCpu fCpu, PrintDataExtractor extractor, HashSet<IFOpcUaProvider> dynamicProviders, HashSet<IFOpcUaConsumer> dynamicConsumers)
        {
            var providerNotes = fCpu.FOpcUaProviders()
                .Where(p => dynamicProviders != null && dynamicProviders.Contains(p))
                .Select(p => Note(p.Name, PrintingResource.Note_ProviderIsUsedDynamically, PrintingResource.Info_ProviderIsUsedDynamically));
            var consumerNotes = fCpu.FOpcUaConsumers()
                .Where(c => dynamicConsumers != null && dynamicConsumers.Contains(c))
                .Select(c => Note(c.Name, PrintingResource.Note_ConsumerIsUsedDynamically, PrintingResource.Info_ConsumerIsUsedDynamically));
            return providerNotes.Concat(consumerNotes).ToList();
        }

        private static Dictionary<string, string> Note(string name, string note, string information)
        {
            return new Dictionary<string, string> { { "Name", name }, { "Note", note }, { "Information", information } };
        }
    }
}
