/*
 * Lists the variable tables of a hardware controller target for callers of the domain interface.
 * The target is first mapped to its core object, the legacy navigator supplies the table infos for
 * that object, and the injected factory function wraps each one as an IVarTableInfo. The
 * constructor stores all three collaborators without null checks.
 */
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat;
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainObject;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.VatService.Navigator
{
    /// <summary>
    /// Converter class to allow legacy VAT domain logic to used by 
    /// LegacyAPI and ObjectFrame API.
    /// </summary>
    internal class VatNavigatorAdapter : IVatNavigator
    {
        private IDomainToCoreObjectMapper DomainToCoreObjectMapper { get; }
        private INavigator Navigator { get; }
        private Func<ITableInfo, IVarTableInfo> CreateVarTableInfoAdapter { get; }

        public VatNavigatorAdapter(
            IDomainToCoreObjectMapper domainToCoreObjectMapper,
            INavigator navigator,
            Func<ITableInfo, IVarTableInfo> createVarTableInfoAdapter)
        {
            DomainToCoreObjectMapper = domainToCoreObjectMapper;
            Navigator = navigator;
            CreateVarTableInfoAdapter = createVarTableInfoAdapter;
        }

        public IEnumerable<IVarTableInfo> GetTables(IHwTarget hwControllerTarget)
        {
            // Only the target is checked; the mapped core object is passed to the navigator
            // without a null check.
            if(hwControllerTarget == null)
            {
                throw new ArgumentNullException(nameof(hwControllerTarget));
            }
            var targetObject = DomainToCoreObjectMapper.TryGetCoreObject<IHwTarget>(hwControllerTarget);
            var tableInfos = Navigator.GetTableInfos(targetObject);
            var result = new List<IVarTableInfo>();
            // A null answer from the navigator gives an empty list, so callers never receive null.
            if(tableInfos == null)
            {
                return result;
            }
            foreach(var tableInfo in tableInfos)
            {
                // One adapter per table info, in the order the navigator returns them.
                result.Add(CreateVarTableInfoAdapter(tableInfo));
            }
            return result;
        }
    }
}
