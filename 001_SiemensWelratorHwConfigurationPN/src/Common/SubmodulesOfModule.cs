using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Provides access to the submodules of the module. Performance optimized implementation.
    /// </summary>
    sealed internal class SubmodulesOfModule : ContextRelatedObjectsBase
    {
        public SubmodulesOfModule(ICoreObject module)
            : base(module)
        {
        }

        /// <summary>
        /// A new filter instance is created on each access.
        /// </summary>
        protected override ILogicalExpression DefaultFilter
        {
            get
            {
                return new DefaultSubmoduleFilter();
            }
        }

        /// <summary>
        /// Gets all related submodules for a given module.
        /// </summary>
        /// <returns>A filtered collection of core objects representing the submodules for the current module.</returns>
        /// <remarks><para>The collection is filtered using the filter. If no filter is set, the default filter is used.</para></remarks>
        public override System.Collections.Generic.IEnumerable<ICoreObject> DefaultRelatedObjects()
        {
            // Anything other than a module yields no submodules.
            if (!DeviceItemType.IsModule(this.Element))
            {
                yield break;
            }
            // The facade is loaded from the working context of the element; with no context or
            // facade the sequence is empty rather than an error.
            IWorkingContext workingContext = ((IDlc)this.Element.Context).WorkingContext;
            if (workingContext != null)
            {
                IHwcnBasicsFacade hwcnBasicsFacade = workingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
                if (hwcnBasicsFacade != null)
                {
                    // The extended link navigator query supplies the candidates; each one is then
                    // passed through the current filter, which is the default filter unless
                    // another was set.
                    IHwcnCoreObjectCollection coreObjectCol = hwcnBasicsFacade.LinkNavigator.GetObjects(Element, LinkNavigator.LinkNavigatorNamespace, "GetSubmodulesExt");
                    if (coreObjectCol == null)
                    {
                        yield break;
                    }
                    foreach (ICoreObject submodule in coreObjectCol)
                    {
                        if (Filter.LetsThrough(submodule))
                        {
                            yield return submodule;
                        }
                    }
                }
            }
        }
    }
}
