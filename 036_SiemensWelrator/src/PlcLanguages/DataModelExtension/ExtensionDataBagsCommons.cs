using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
    /// <summary>
    /// Typed lookups of data bag hosts exposed by core objects as services.
    /// </summary>
    public static class ExtensionDataBagsCommons
    {
        /// <summary>
        /// Returns the compile unit data bag container for given core object (of type IECPLPartDataBagObject)
        /// Don't keep var permanently!
        /// Safe if null.
        /// </summary>
        /// <param name="coreObject">Core Object to which the data bag is bounded.</param>
        /// <returns>Returns the compile unit data bag object.</returns>
        public static ICompileUnitDataBagHost GetCompileUnitDataBags(ICoreObject coreObject)
        {
            return GetDataBags<ICompileUnitDataBagHost>(coreObject);
        }

        /// <summary>
        /// Returns the code block data bag container for given core object (of type IECPLPartDataBagObject)
        /// Don't keep var permanently!
        /// Safe if null.
        /// </summary>
        /// <param name="coreObject">Core Object to which the data bag is bounded.</param>
        /// <returns>Returns the code block data bag object.</returns>
        public static ICodeBlockDataBagHost GetCodeBlockDataBags(ICoreObject coreObject)
        {
            return GetDataBags<ICodeBlockDataBagHost>(coreObject);
        }

        /// <summary>
        /// Returns the data block data bag container for given core object (of type IECPLPartDataBagObject)
        /// Don't keep var permanently!
        /// Safe if null.
        /// </summary>
        /// <param name="coreObject">Core Object to which the data bag is bounded.</param>
        /// <returns>Returns the data block data bag object.</returns>
        public static IDataBlockDataBagHost GetDataBlockDataBags(ICoreObject coreObject)
        {
            return GetDataBags<IDataBlockDataBagHost>(coreObject);
        }

        /// <summary>
        /// Returns the data bag container of the given type for given core object (of type IECPLPartDataBagObject)
        /// Don't keep var permanently!
        /// Safe if null.
        /// </summary>
        /// <typeparam name="T">type of the data bag.</typeparam>
        /// <param name="coreObject">Core Object to which the data bag is bounded.</param>
        /// <returns>Returns the block hosting datat bags object.</returns>
        public static T GetDataBags<T>(ICoreObject coreObject)
        {
            if (coreObject is IServiceProvider serviceProv)
            {
                // The direct cast throws InvalidCastException if the service returned is not a T,
                // whereas the sibling CompileUnitDataBagsCommons uses as and returns null.
                return (T)serviceProv.GetService(typeof(T));
            }

            // For null or non-provider objects this is null for reference types.
            return default(T);
        }
    }
}
