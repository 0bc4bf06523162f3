/*
 * Hands out system-redundancy property adapters for a decentral interface. It first recomputes the
 * interface's SR info through its system-redundancy ACF, using the detected redundancy level and
 * optional station number. It then delegates construction to SysRedPropertyAdapterFactory.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters.Provider;
using Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters.Provider
{
    public class SysRedPropertyAdapterProvider : ISysRedPropertyAdapterProvider
    {
        public IPropertyAdapter GetPropertyAdapter(string propertyName, ICoreObject decentralInterface, int? stationNumber = null)
        {
            // Arguments are checked here before any calculation, so an invalid call triggers no
            // recalculation.
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            if (decentralInterface == null)
            {
                throw new ArgumentNullException("decentralInterface");
            }

            // The calculation runs before the factory checks the name, so an unsupported name
            // still causes a recalculation before the InvalidOperationException.
            CalculateSysRedValues(decentralInterface, stationNumber);
            return SysRedPropertyAdapterFactory.CreatePropertyAdapter(propertyName, decentralInterface, stationNumber);
        }

        private void CalculateSysRedValues(ICoreObject decentralInterface, int? stationNumber = null)
        {
            // If no single ACF of that interface type is found, or the found one has another type,
            // nothing is calculated and the adapter is still created.
            var acf = decentralInterface.GetConfigObject().AcfManager.GetSingleAcfByInterface(typeof(IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy;
            if (acf != null)
            {
                var redundancyLevel = acf.RedundancyLevel();
                acf.SysRedInfoCalculator.CalculateSRInfo(redundancyLevel, stationNumber);
            }
        }
    }
}
