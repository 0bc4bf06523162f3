/*
 * Offers the VAT navigator as a dependent library: GetTables is forwarded to an implementation
 * that the proxy base class obtains from CreateImplementation. That implementation combines the
 * domain-to-core mapper and the domain entity id factory from the resolver with the navigator of
 * the loaded VAT service.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Storage;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.VatService.Navigator
{
    /// <summary>
    /// Dependent-lib provinding IVatNavigator implementation for the HWCN.
    /// </summary>
    internal class VatNavigatorDlc : ProxyDlcBase<IVatNavigator>, IVatNavigator
    {
        ///<inheritdoc/>
        public IEnumerable<IVarTableInfo> GetTables(IHwTarget hwControllerTarget)
        {
            return Implementation.GetTables(hwControllerTarget);
        }

        ///<inheritdoc/>
        protected override IVatNavigator CreateImplementation()
        {
            var legacyAPIResolver = this.WorkingContext.DlcResolver.Get<IDomainToCoreObjectMapper>();
            // With the as cast, a loaded library that does not implement IVatServiceFunctions
            // gives null, and the GetOrCreateNavigator call below then throws
            // NullReferenceException.
            var vatService = this.WorkingContext.DlcManager.Load("PlcLanguages.VatService") as IVatServiceFunctions;
            var domainEntityIdFactory = this.WorkingContext.DlcResolver.Get<IDomainEntityIdFactory>();
            return new VatNavigatorAdapter(
                legacyAPIResolver,
                vatService.GetOrCreateNavigator(),
                x => new VarTableInfoAdapter(x, domainEntityIdFactory, WorkingContext));
        }
    }
}
