namespace Siemens.Welrator.HwConfiguration.Itf.Subtypes
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression;

    /// <summary>
    /// The extension points through which device types add to the networks business logic: which
    /// elements run on an interface, and which object is the runtime container of an element.
    /// </summary>
    public static class NetworksBLExtension
    {
        /// <summary>Gives the object that holds an element at runtime.</summary>
        public interface IRuntimeContainerBLExtension
        {
            ICoreObject GetRuntimeContainer(ICoreObject element);
        }

        /// <summary>Gives the elements that run on an interface submodule by default.</summary>
        public interface IDefaultRuntimeElementsBLExtension
        {
            IEnumerable<ICoreObject> GetRuntimeElements(ICoreObject interfaceSubmodule);
        }

        /// <summary>Adds runtime elements to the default ones of an element, and filters them.</summary>
        public interface IRuntimeElementsBLExtension
        {
            IEnumerable<ICoreObject> GetAdditionalRuntimeElements(ICoreObject element, IEnumerable<ICoreObject> defaultRuntimeElements);

            ILogicalExpression GetRuntimeElementsFilter(ICoreObject element);
        }
    }
}
