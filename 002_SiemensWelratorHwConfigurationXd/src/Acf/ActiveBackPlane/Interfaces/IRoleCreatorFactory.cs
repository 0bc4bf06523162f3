using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane.Interfaces
{
    /// <summary>
    /// Role creator factory interface
    /// </summary>
    internal interface IRoleCreatorFactory
    {
        /// <summary>
        /// create new role for a dedicated device item
        /// </summary>
        /// <typeparam name="T">dedicated role type</typeparam>
        /// <param name="deviceItem">Device item for which the role is created</param>
        /// <returns>dedicated role design</returns>
        T CreateRole<T>(IConfigBase deviceItem);

        /// <summary>
        /// create new role for a dedicated device item
        /// </summary>
        /// <typeparam name="T">dedicated role type</typeparam>
        /// <param name="deviceItem">Device item type info for which the role is created</param>
        /// <returns>dedicated role design</returns>
        T CreateRole<T>(IConfigObjectTypeInfo deviceItem);
    }
}
