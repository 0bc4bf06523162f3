/*
 * Wires the SHS calculator together: each calculator built here receives a module collector, which
 * uses this factory to create modules and is given a fresh XML data source.
 */
using Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature.DataSource;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Common;

namespace Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature
{
    internal class ShsCalculatorFactory : AbstractFactory, IShsCalculatorFactory
    {
        public ShsCalculatorFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        { }

        protected override void RegisterServices()
        {
            // Marked as allowed to be absent; ShsCalculator tolerates a null debug-options object.
            Register<IShsDebugOptions>(Dlcs.ShsDebugOptions).AllowServiceNotPresent();
        }

        public ISignatureCalculator CreateShsCalculator(ICodedTree codedTree)
        {
            // Each calculator gets its own collector and data source, so the XML file is loaded
            // once per calculator rather than once per process.
            return new ShsCalculator(CreateShsModuleCollector(codedTree), Resolve<IShsDebugOptions>());
        }

    /// <summary>
    /// Called back by ShsModuleCollector once for each cover instance that has an F_REC driver
    /// instance.
    /// </summary>
    public IShsModule CreateShsModule(ICompileInterfaceMember receiveInstance, ICompileInterfaceMember sendInstance, ICodedTree codedTree, System.Collections.Generic.IEnumerable<ShsEntry> shsEntries)
    {
      return new ShsModule(receiveInstance, sendInstance, codedTree, shsEntries);
    }

        private IShsModuleCollector CreateShsModuleCollector(ICodedTree codedTree)
        {
            return new ShsModuleCollector(codedTree, this, CreateShsCalculationsDataSource());
        }

        private IShsCalculationsDataSource CreateShsCalculationsDataSource()
        {
            return new ShsCalculationsDataSource();
        }
    }
}
