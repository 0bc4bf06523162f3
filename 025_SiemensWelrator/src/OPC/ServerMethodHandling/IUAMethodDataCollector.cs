using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;

namespace Siemens.Welrator.OPC.ServerMethodHandling
{
    /// <summary>
    /// Interface for collecting ServerMethodPre-/ServerMethodPost-/MethodInput-/MethodOutput-Variables and execute data export
    /// </summary>
    public interface IUAMethodDataCollector
    {
        /// <summary>
        /// Check uaVariable for UAMethod implementations and collect them for later export.
        /// </summary>
        /// <param name="uamVariable"><see cref="IStructureItem"/></param>
        void CollectMethodImplementations(IStructureItem uamVariable);

        /// <summary>
        /// Exports the collected data using the <paramref name="methodExporter"/>.
        /// </summary>
        /// <param name="xmlWriter">xml output</param>
        /// <param name="methodExporter">Exporter for the data</param>
        void Export(XmlWriter xmlWriter, IUAMethodExporter methodExporter);
    }
}
