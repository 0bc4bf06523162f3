using Siemens.Automation.Basics;
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Itf.Subtypes;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression;
using Siemens.Welrator.HwConfiguration.Core;
using Siemens.Welrator.HwConfiguration.PNFunctions._Ext.LogicalFilters;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;


namespace Siemens.Welrator.HwConfiguration.PNFunctions._Ext
{
    /// <summary>
    /// BLExtension for the Object class Dalrilin
    /// </summary>
    class DalrilinBLExtension
        : DlcBase, NetworksBLExtension.IRuntimeElementsBLExtension
    {
        #region Public Methods

        /// <summary>
        /// Returns the additional runtime elements of a device.
        /// </summary>
        /// <param name="element">Element whose runtime elements should be returned</param>
        /// <param name="defaultRuntimeElements">
        /// Contains the default created runtime elements by the Activity DeviceforNetwork.
        /// </param>
        /// <returns>Additional runtime elements of runtime container</returns>
        public IEnumerable<ICoreObject> GetAdditionalRuntimeElements(ICoreObject element, IEnumerable<ICoreObject> defaultRuntimeElements)
        {
            // Returns null rather than an empty sequence, so callers must handle null.
            return null;
        }

        public ILogicalExpression GetRuntimeElementsFilter(ICoreObject element)
        {
            // A new filter without an interface submodule, so it looks up its own interface on the
            // first call.
            return new IxvivanCompactFilter();
        }

        public override IDlc Clone(IWorkingContext workingContext)
        {
            return null;
        }
        #endregion Public Methods
    }
}
