/*
 * Runs export or import for an F-CPU against a whole directory rather than a single file.
 */
using System.IO;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.FPlugin.ExportImport.Handler
{
    internal interface IExportImportHandlerFactory
    {
        void Export(IFCpu fCpu, DirectoryInfo directoryInfo);
        void Import(IFCpu fCpu, DirectoryInfo directoryInfo);
    }
}
