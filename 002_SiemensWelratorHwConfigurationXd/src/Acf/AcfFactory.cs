using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Automation.CommonTrace.TraceIntegrationDotNet;


using IAssemblySignValidator = Siemens.Welrator.HwConfiguration.Basics.Utilities.IAssemblySignValidator;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf
{
    /// <summary>
    /// Concrete factory for ACFs.
    /// </summary>
    public class AcfFactory : AcfFactoryBase
    {
        /// <summary>
        /// Standard constructor.
        /// </summary>
        public AcfFactory() : base()
        { // nothing to do
        }

        /// <summary>
        /// Overrides the re-implementation of abstract method.
        /// </summary>
        public override void PostAttach()
        {
            // The base part of PostAttach runs before the signature check.
            base.PostAttach();

            // Checks the assemblies for a valid signature
            WorkingContext.DlcResolver.Get<IAssemblySignValidator>(
                      "Siemens.Simatic.HwConfiguration.XddBusinessLogic.Acf.AssemblySignValidator").Validate();
        }

        /// <summary>
        ///  Overrides the re-implementation of abstract method.
        /// </summary>
        /// <returns> Returns the Factory. </returns>
        protected override AcfFactoryBase CreateFactory()
        {
            // Returns a new, separate factory instance rather than this one.
            return new AcfFactory();
        }
    }
}
