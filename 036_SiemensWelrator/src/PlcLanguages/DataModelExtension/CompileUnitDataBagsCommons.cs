using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
    /// <summary>
    /// Looks up ICompileUnitDataBags through the core object's IServiceProvider.
    /// </summary>
    public static class CompileUnitDataBagsCommons
    {
        /// <summary>
        /// Returns the compile unit data bag container for given core object (of type IECPLPartDataBagObject)
        /// Don't keep var permanently !
        /// Safe if null
        /// </summary>
        public static ICompileUnitDataBags GetCompileUnitDataBags(ICoreObject coreObject)
        {
            if (coreObject is IServiceProvider serviceProv)
            {
                return serviceProv.GetService(typeof(ICompileUnitDataBags)) as ICompileUnitDataBags;
            }

            // Objects that are not service providers, including null, yield null.
            return null; 
        }
    }
}
