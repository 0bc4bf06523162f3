using System.Xml;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.OPC.ServerMethodHandling
{
    /// <summary>
    /// Interface for exporting data for UAMethods
    /// </summary>
    public interface IUAMethodExporter
    {
        /// <summary>
        /// The method for exporting the ServerMethod data.<br/>
        /// Exports one &lt;Interface/Methods/UadpMethod...&gt; element using the data given by <paramref name="methodData"/>.
        /// </summary>
        /// <param name="xmlWriter">xml output</param>
        /// <param name="browsePath">the browse path of the UAVariable</param>
        /// <param name="methodData">the data to export</param>
        /// <param name="commandArgs">Additional data which will only be known ones the export is executed.</param>
        void Export(XmlWriter xmlWriter, string browsePath, IUAMethodGetData methodData, NameObjectCollection commandArgs);

        /// <summary>
        /// Called before the exporter will be discarded.
        /// </summary>
        void CleanUp();
    }

}
