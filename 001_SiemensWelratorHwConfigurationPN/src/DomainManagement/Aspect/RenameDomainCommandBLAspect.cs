/*
 * Turns a written property value into a rename of a domain. The value goes as the new name to the
 * injected domain command target, which builds and executes the command.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
    internal class RenameDomainCommandBLAspect : ISetHandlerBLAspect
    {
        private readonly IDomainCommandTargetBLAspect s_DomainCommandTargetBLAspect;

        /// <summary>
        /// The target is required: a null throws at construction.
        /// </summary>
        public RenameDomainCommandBLAspect(IDomainCommandTargetBLAspect domainCommandTargetBLAspect)
        {
            if (domainCommandTargetBLAspect == null)
            {
                throw new ArgumentNullException("domainCommandTargetBLAspect");
            }
            s_DomainCommandTargetBLAspect = domainCommandTargetBLAspect;
        }

        /// <summary>
        /// Renames a domain.
        /// </summary>
        /// <param name="adapter">The adapter that called this method.</param>
        /// <param name="propertyValue">The single argument with which the method was called.</param>
        public void SetHandler(IPropertyAdapter adapter, object propertyValue)
        {
            // The as cast gives null for a value that is not a string, and that null is passed on
            // as the new name. The executed command returned by the target is not kept, so its
            // result never reaches the binding.
            s_DomainCommandTargetBLAspect.RenameDomainCommand(propertyValue as string);
        }
    }
}
