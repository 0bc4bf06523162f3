using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
    /// <summary>
    /// An IBLAspect that handles commands applied to a Domain <see cref="ICommandData" />
    /// </summary>
    internal abstract class DomainCommandBLAspectBase : IBLAspect, IDisposable
    {
        /// <summary>
        /// The current assigned domain command target
        /// </summary>
        protected ICommandTarget m_DomainCommandTarget;

        /// <summary>
        /// Dependee CommandProcessor component
        /// </summary>
        protected ICommandProcessor m_CommandProcessor;

        /// <summary>
        /// Dependee CommandRouter component
        /// </summary>
        protected ICommandRouter m_CommandRouter;


        /// <summary>
        /// Gets the PN proxy subnet.
        /// </summary>
        /// <returns> <see cref="IConfigBase"/></returns>
        protected abstract IConfigBase GetSubnet();

        /// <summary>
        /// Dispose of the current instance.
        /// </summary>
        public void Dispose()
        {
            // Perform disposal logic.
            Dispose(true);

            // Remove from finalization queue.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs disposal actions.
        /// </summary>
        /// <param name="disposing">
        /// Set to <c>true</c> if objects held by class members should
        /// be disposed as well. If <c>false</c>, only unmanaged resources
        /// should be disposed.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // With no router held there is nothing registered to undo, so a repeated Dispose
                // does nothing.
                if (m_CommandRouter != null)
                {
                    UnregisterCommandTarget();
                }
            }
        }

        /// <summary>
        /// Gets the acf domain management.
        /// </summary>
        /// <returns></returns>
        protected IAcfDomainManagement GetAcfDomainManagement()
        {
            var subnet = GetSubnet();
            // A direct cast throws if a non-null subnet is not an IConfigObject; a null subnet
            // stays null and yields a null result.
            var config = (IConfigObject)subnet;
            // Null also results when the subnet holds no ACF, or one not implementing
            // IAcfDomainManagement.
            var domainManagementAcf = config?.AcfManager.GetSingleAcfByInterface(typeof(IAcfDomainManagement)) as IAcfDomainManagement;
            return domainManagementAcf;
        }

        /// <summary>
        /// Initializes the command processor.
        /// </summary>
        /// <param name="acfDomainManagement">The domain management of the subnet</param>
        protected void InitCommandProcessor(IAcfDomainManagement acfDomainManagement)
        {
            // Only the concrete AcfDomainManagement exposes the working context; any other
            // implementation or a null argument leaves the processor null.
            m_CommandProcessor =
                (acfDomainManagement as AcfDomainManagement)?.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
        }

        /// <summary>
        /// Registers the command target.
        /// </summary>
        /// <param name="commandTarget">The command handling component</param>
        /// <param name="hwcnBasicsFacade"><seealso cref="IHwcnBasicsFacade"/></param>
        protected void RegisterCommandTarget(ICommandTarget commandTarget, IHwcnBasicsFacade hwcnBasicsFacade)
        {
            // Unregister a previously registered command target
            UnregisterCommandTarget();

            // A router is loaded only when none is held; the unregister call just above clears it
            // whenever a target was registered.
            if (m_CommandRouter == null && hwcnBasicsFacade != null)
            {
                m_CommandRouter = hwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandRouter") as ICommandRouter;
            }

            // The router passes only these two commands to the target.
            var commandTargetCommandNames = new string[]
            {
                "Hwcn.PN.NetDialogControllerDomainManagement.RenameDomain",
                "Hwcn.PN.NetDialogControllerDomainManagement.DeleteDomain",
            };

            m_CommandRouter.RegisterCommandTarget(CommandRoutingLevel.ConfigurationLevel, commandTarget, commandTargetCommandNames);

            // Store for target command target for unregistering.
            m_DomainCommandTarget = commandTarget;
        }
        /// <summary>
        /// Unregisters the command target.
        /// </summary>
        private void UnregisterCommandTarget()
        {
            // Unregister a previously registered targeter
            if (m_CommandRouter != null && m_DomainCommandTarget != null)
            {
                m_CommandRouter.UnregisterCommandTarget(m_DomainCommandTarget);

                // Dropping the router here means the next RegisterCommandTarget loads it again
                // from the facade it is given.
                m_CommandRouter = null;
            }
        }
    }
}
