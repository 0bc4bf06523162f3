/*
 * Picks the handlers that apply to a fail-safe CPU and drives export to, and import from, one XML
 * file per handler in a directory. A Plus CPU gets the Plus runtime group, Plus SAE settings and
 * F-communication handlers, and a Classic CPU gets the Classic runtime group and SAE settings
 * handlers. The two checks are independent, so a CPU reporting both types gets all five. Export
 * saves each handler's element under its FileName. Import skips any handler whose file is missing
 * and passes the CPU's encapsulated core object and the registered command processor.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using IServiceContainer = Siemens.Welrator.Safety.Interface.ServiceContainer.IServiceContainer;

namespace Siemens.Welrator.Safety.FPlugin.ExportImport.Handler
{
    internal class ExportImportHandlerFactory : AbstractFactory, IExportImportHandlerFactory
    {
        public ExportImportHandlerFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            // Without this registration, the Resolve<ICommandProcessor>() call in Import would
            // have nothing to return.
            Register<ICommandProcessor>(Dlcs.CommandProcessor);
        }

        /// <summary>
        /// As an iterator, this null check runs only when enumeration starts, not at the call. The
        /// public methods check fCpu themselves before enumerating.
        /// </summary>
        private IEnumerable<IExportImportHandler> CreateExportImportHandlers(IFCpu fCpu)
        {
            if (fCpu == null)
            {
                throw new System.ArgumentNullException("fCpu");
            }

            // A CPU that is neither Plus nor Classic yields no handlers, so export writes no files
            // and import changes nothing.
            if (fCpu.TypeInformation.IsPlus)
            {
                yield return new PlusRuntimegroupHandler();
                yield return new PlusSaeSettingsHandler();
                yield return new FCommunicationHandler();
            }

            if (fCpu.TypeInformation.IsClassic)
            {
                yield return new ClassicRuntimegroupHandler();
                yield return new ClassicSaeSettingsHandler();
            }
        }

        public void Export(IFCpu fCpu, DirectoryInfo directoryInfo)
        {
            if (fCpu == null)
            {
                throw new System.ArgumentNullException("fCpu");
            }

            if (directoryInfo == null)
            {
                throw new System.ArgumentNullException("directoryInfo");
            }

            foreach (var handler in CreateExportImportHandlers(fCpu))
            {
                // XElement.Save creates the file or overwrites an existing file with the same
                // name.
                handler.Export(fCpu).Save(Path.Combine(directoryInfo.FullName, handler.FileName));
            }
        }

        public void Import(IFCpu fCpu, DirectoryInfo directoryInfo)
        {
            if (fCpu == null)
            {
                throw new System.ArgumentNullException("fCpu");
            }

            if (directoryInfo == null)
            {
                throw new System.ArgumentNullException("directoryInfo");
            }

            foreach (var handler in CreateExportImportHandlers(fCpu))
            {
                // GetFiles treats FileName as a search pattern; SingleOrDefault returns null when
                // nothing matches and throws if more than one file matches.
                var file = directoryInfo.GetFiles(handler.FileName).SingleOrDefault();
                if (file == null)
                {
                    continue;
                }

                // Handlers run in the order they are yielded, so on a Plus CPU runtime groups are
                // imported before SAE settings and F-communications.
                handler.Import(fCpu, fCpu.ExtractEncapsulatedCoreObject(), Resolve<ICommandProcessor>(), System.Xml.Linq.XElement.Load(file.FullName));
            }
        }
    }
}
