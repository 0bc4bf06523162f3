/*
 * Checks the signatures of the assemblies in HwcnBlLoader.AssemblySet through
 * InternalAssemblyIterator when Validate is called through IAssemblySignValidator, and skips the
 * check on later calls to the same instance.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Loader;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.CommonTrace.TraceIntegrationDotNet;
using Siemens.Automation.Signature;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf
{
    [Siemens.Automation.Basics.DlcServiceId("Siemens.Simatic.HwConfiguration.XddBusinessLogic.Acf.AssemblySignValidator")]
    internal class AssemblySignValidator : DlcBase, IAssemblySignValidator
    {
        private bool m_CheckRequired;

        /// <summary>
        /// A clone starts with the flag false, so it runs the check again.
        /// </summary>
        public override Automation.Basics.IDlc Clone(Automation.Basics.IWorkingContext workingContext)
        {
            return new AssemblySignValidator();
        }

        void IAssemblySignValidator.Validate()
        {
            // The flag is set only after ValidateAssemblies returns, so a check that throws leaves
            // it false and the next call retries.
            if (!m_CheckRequired)
            {
                using (InternalAssemblyIterator assemblyIterator = new InternalAssemblyIterator())
                {
                    assemblyIterator.ValidateAssemblies(HwcnBlLoader.AssemblySet);
                    m_CheckRequired = true;
                }
            }
        }
    }
}
