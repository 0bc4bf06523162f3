using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Openness;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Factories
{
    /// <summary>
    /// This class responsible to create the <see cref="IOpennessDisplayPasswordService"/>
    /// instance which is reponsible for providing accessibility for Config API to assign display password for CPU displays.
    /// </summary>
    internal class OpennessDisplayPasswordServiceFactory : DlcBase, IOpennessDisplayPasswordServiceFactory
    {
        /// <summary>
        /// Creates the instance of <see cref="IOpennessDisplayPasswordService"/>.
        /// </summary>
        IOpennessDisplayPasswordService IOpennessDisplayPasswordServiceFactory.CreateService(IConfigBase displayModule)
        {
            // A null module is rejected here, before a service is built around it.
            if (displayModule == null)
            {
                throw new ArgumentNullException("displayModule");
            }

            return new OpennessDisplayPasswordService(displayModule);
        }

        /// <summary>
        /// Clones the current DLC instance and attaches it to the provided working context.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <returns>The cloned DLC instance.</returns>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            // A null context is rejected because the clone must be attached to it before it is
            // returned.
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // The clone is a fresh factory with no state copied from this instance; only the
            // attachment to the given context makes it usable.
            OpennessDisplayPasswordServiceFactory factory = new OpennessDisplayPasswordServiceFactory();
            ((IDlc)factory).Attach(workingContext);

            return factory;
        }
    }
}
