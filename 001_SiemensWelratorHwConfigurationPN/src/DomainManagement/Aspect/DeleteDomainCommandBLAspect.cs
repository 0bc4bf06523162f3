/*
 * Turns a property write from data binding into the deletion of a domain. All command work goes to
 * the injected domain command target aspect. SetHandler ignores the value it receives and drops
 * the command that comes back. DeleteDomain runs the same deletion but returns the command's
 * return code to its caller.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
    internal class DeleteDomainCommandBLAspect : ISetHandlerBLAspect
    {
        private readonly IDomainCommandTargetBLAspect s_DomainCommandTargetBLAspect;

        /// <summary>
        /// The target is required: a null throws here, not at the first delete.
        /// </summary>
        public DeleteDomainCommandBLAspect(IDomainCommandTargetBLAspect domainCommandTargetBLAspect)
        {
            if (domainCommandTargetBLAspect == null)
            {
                throw new ArgumentNullException("domainCommandTargetBLAspect");
            }
            s_DomainCommandTargetBLAspect = domainCommandTargetBLAspect;
        }

        /// <summary>
        /// Deletes a domain.
        /// </summary>
        /// <param name="adapter">The adapter that called this method.</param>
        /// <param name="propertyValue">The single argument with which the method was called.</param>
        public void SetHandler(IPropertyAdapter adapter, object propertyValue)
        {
            s_DomainCommandTargetBLAspect.DeleteDomainCommand();
        }

        /// <summary>
        /// The target returns no command when it builds none. In DomainCommandTargetBLAspect that
        /// happens when there is no processor, or when the domain name is empty or can't be read.
        /// That null case becomes Failure.
        /// </summary>
        public CommandReturnCodes DeleteDomain()
        {
            ICommand deleteDomainCommand = s_DomainCommandTargetBLAspect.DeleteDomainCommand();

            if (deleteDomainCommand != null)
            {
                return deleteDomainCommand.CommandResult.ReturnCode;
            }
            return CommandReturnCodes.Failure;
        }
    }
}
