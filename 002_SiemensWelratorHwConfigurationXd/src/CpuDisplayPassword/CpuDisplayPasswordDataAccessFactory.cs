using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword
{
    /// <summary>
    /// The interface provides config object data access factory.
    /// </summary>
    internal class CpuDisplayPasswordDataAccessFactory : ICpuDisplayPasswordDataAccessFactory
    {
        /// <summary>
        /// Create method for the <see cref="CpuDisplayPasswordDataAccessFactory" /> class.
        /// </summary>
        /// <param name="displaySubModule">The display sub module.</param>
        /// <returns>The <see cref="CpuDisplayPasswordConfigObjectDataAccess" /> object.</returns>
        ICpuDisplayPasswordConfigObjectDataAccess ICpuDisplayPasswordDataAccessFactory.Create(IConfigBase displaySubModule)
        {
            // A null submodule is rejected here rather than left to fail on the first attribute
            // access inside the data access object.
            if (displaySubModule != null)
            {
                return new CpuDisplayPasswordConfigObjectDataAccess(displaySubModule);
            }

            throw new ArgumentNullException("displaySubModule");
        }

        /// <summary>
        /// Create method for the <see cref="CpuDisplayPasswordDataAccessFactory" /> class.
        /// </summary>
        /// <param name="displaySubModuleTypeInfo">the config object type information.</param>
        /// <returns>The <see cref="CpuDisplayPasswordConfigObjectTypeDataAccess" /> object.</returns>
        ICpuDisplayPasswordConfigObjectTypeDataAccess ICpuDisplayPasswordDataAccessFactory.Create(IConfigObjectTypeInfo displaySubModuleTypeInfo)
        {
            // This is the same null rule as the config object overload, applied to the type
            // information.
            if (displaySubModuleTypeInfo != null)
            {
                return new CpuDisplayPasswordConfigObjectTypeDataAccess(displaySubModuleTypeInfo);
            }

            throw new ArgumentNullException("displaySubModuleTypeInfo");
        }
    }
}
