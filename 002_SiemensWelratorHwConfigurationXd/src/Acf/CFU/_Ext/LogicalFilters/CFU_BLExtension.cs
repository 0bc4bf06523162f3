/*
 * Provides a runtime-elements extension that adds no extra elements and filters runtime elements
 * through IgnoreSlotNumberFilter. That filter passes a core object only when the IgnoreSlotNumber
 * attribute of its config object reads false.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression;
using static Siemens.Welrator.HwConfiguration.Itf.Subtypes.NetworksBLExtension;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.CFU._Ext.LogicalFilters
{
    /// <summary>
    /// CFU BLExtension
    /// </summary>
    internal class CFU_BLExtension : DlcBase, IRuntimeElementsBLExtension
    {
        public IEnumerable<ICoreObject> GetAdditionalRuntimeElements(ICoreObject element, IEnumerable<ICoreObject> defaultRuntimeElements)
        {
            // Returns null rather than a sequence for every element, and defaultRuntimeElements is
            // not read.
            return null;
        }

        public ILogicalExpression GetRuntimeElementsFilter(ICoreObject element)
        {
            // Builds a new filter on each call; the filter keeps no state of its own.
            return new IgnoreSlotNumberFilter();
        }

        public override IDlc Clone(IWorkingContext workingContext)
        {
            // The copy is attached to the working context passed in, not to the context of this
            // instance.
            CFU_BLExtension extension = new CFU_BLExtension();
            ((IDlc)extension).Attach(workingContext);
            return extension;
        }
    }


    public class IgnoreSlotNumberFilter : ILogicalExpression
    {
        public bool LetsThrough(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                // A null object is rejected before any attribute lookup.
                return false;
            }

            return !CheckIgnoreSlotNumber(coreObject);

        }

        private bool CheckIgnoreSlotNumber(ICoreObject objectToCheck)
        {
            IConfigObject config = objectToCheck.GetConfigObject();
            // Read with false as the last argument; a true result makes LetsThrough exclude the
            // object.
            return config.AttributeAccess.GetAnyAttribute("IgnoreSlotNumber", new AttributeAccessCode(), false);         
        }
    }


}
