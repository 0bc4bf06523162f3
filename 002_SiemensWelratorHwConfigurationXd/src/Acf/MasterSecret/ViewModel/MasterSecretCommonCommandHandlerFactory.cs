namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel
{
    using System;
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.MasterSecret;

    /// <summary>
    /// This class is factory for the different type of master secret handlers (PG/PC, Redundancy, etc.).
    /// </summary>
    internal class MasterSecretCommonCommandHandlerFactory : IMasterSecretCommonCommandHandlerFactory, IAttachable
    {
        /// <summary>
        /// The working context
        /// </summary>
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// Creates the specified cpu.
        /// </summary>
        /// <param name="cpu">The cpu.</param>
        /// <returns>Return of the PGPC handler</returns>
        /// <exception cref="ArgumentNullException">
        /// cpu
        /// </exception>
        IMasterSecretCommonCommandHandler IMasterSecretCommonCommandHandlerFactory.Create(ICoreObject cpu)
        {
            // A null cpu is rejected here, before the handler tries to create its facade from it.
            if (cpu == null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }

            // m_WorkingContext is set only by Attach; calling Create before Attach passes null and
            // the handler constructor throws.
            return new PgPcMasterSecretCommandHandler(cpu, m_WorkingContext);
        }

        /// <summary>
        /// Attach with <see cref="IWorkingContext" />. Assigns <see cref="IWorkingContext" />.
        /// </summary>
        /// <param name="workingContext">workingContext.</param>
        /// <returns>Returns <c>True</c>.</returns>
        public bool Attach(IWorkingContext workingContext)
        {
            // A null context is rejected here so Create never passes one on.
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));

            return true;
        }

        /// <summary>
        /// This method is called after Attach so all dependent IAttachable's are attached.
        /// </summary>
        public void PostAttach()
        {
        }
    }
}
