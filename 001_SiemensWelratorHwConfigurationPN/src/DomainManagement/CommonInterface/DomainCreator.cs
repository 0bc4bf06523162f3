/*
 * Creates MRP, MRP interconnection and sync domains under a subnet by running a domain-creation
 * command through a subnet command aspect built for the requested domain type. Each method wraps
 * the subnet's config object in that aspect and disposes it when done. It returns the core object
 * of the command's return value, or null when the command or its return value is missing.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect;
// ReSharper disable once RedundantUsingDirective
using Siemens.Automation.Basics;
using PnDomainType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnDomainType;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
    /// <summary>
    /// The three methods share one body and differ only in the domain type passed to the aspect.
    /// </summary>
    public class DomainCreator : IDomainCreator
    {
        public Siemens.Automation.ObjectFrame.ICoreObject CreateMrpDomain(ICoreObject subnet, string name)
        {
            DomainCommandTarget commandTarget = new DomainCommandTarget(null);
            // The using block disposes the aspect after the command has run, including on the
            // return from inside the block.
            using (SubnetCommandTargetBLAspect aspect = new SubnetCommandTargetBLAspect(subnet.GetConfigObject(), commandTarget, PnDomainType.MRPDomain))
            {
                Siemens.Automation.CommonServices.ICommand rc = aspect.CreateDomainCommand(name);
                // A null command or a null return value falls through to the null result after the
                // aspect is disposed.
                if (rc != null && rc.CommandResult.ReturnValue != null)
                {
                    return ((rc.CommandResult.ReturnValue) as IConfigBase).CoreObject;
                }
            }
            return null;
        }

        public Siemens.Automation.ObjectFrame.ICoreObject CreateMrpInterconnectionDomain(ICoreObject subnet, string name)
        {
            DomainCommandTarget commandTarget = new DomainCommandTarget(null);
            using (SubnetCommandTargetBLAspect aspect = new SubnetCommandTargetBLAspect(subnet.GetConfigObject(), commandTarget, PnDomainType.MRPInterconnectionDomain))
            {
                Siemens.Automation.CommonServices.ICommand rc = aspect.CreateDomainCommand(name);
                if (rc != null && rc.CommandResult.ReturnValue != null)
                {
                    // The cast result is null-checked here, so a return value that is not an
                    // IConfigBase yields null.
                    return ((rc.CommandResult.ReturnValue) as IConfigBase)?.CoreObject;
                }
            }
            return null;
        }

        public Siemens.Automation.ObjectFrame.ICoreObject CreateSyncDomain(ICoreObject subnet, string name)
        {
            DomainCommandTarget commandTarget = new DomainCommandTarget(null);
            using (SubnetCommandTargetBLAspect aspect = new SubnetCommandTargetBLAspect(subnet.GetConfigObject(), commandTarget, PnDomainType.SyncDomain))
            {
                Siemens.Automation.CommonServices.ICommand rc = aspect.CreateDomainCommand(name);
                if (rc != null && rc.CommandResult.ReturnValue != null)
                {
                    return ((rc.CommandResult.ReturnValue) as IConfigBase).CoreObject;
                }
            }
            return null;
        }
    }
}
