/*
 * Handler for one named export/import file of an F-CPU.
 */
using System.Xml.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.FPlugin.ExportImport.Handler
{
    internal interface IExportImportHandler
    {
        string FileName { get; }
        /// <summary>
        /// Export turns the F-CPU into an XML element, and Import takes an XML root together with
        /// the CPU core object and a command processor.
        /// </summary>
        void Import(IFCpu fCpu, ICoreObject cpu, ICommandProcessor commandProcessor, XElement root);

        XElement Export(IFCpu fCpu);
    }
}
