using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.CrossReference.DACommon;
using Siemens.Welrator.Lang.AutomationPool.DataAccessLayerImpl.DataAccessLayer.Utilities.Id;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.DAC.CrossReference.DACHelper;
using Siemens.Welrator.Lang.ProjectObject;
using Siemens.Welrator.Lang.Make.DAT;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;

namespace Siemens.Welrator.Lang.Make.DAC
{
    /// <summary>
    /// Is intended to be implemented by the DI container of the data storage/access layer
    /// </summary>
    internal interface IMakeStatePropagator_Data_DiContainer
    {
        /// <summary>
        /// Returns the dependencies of the target that are inconsistent.
        /// </summary>
        IEnumerable<ISplMakeDependency> GetAllInconsistentElementsOfTarget(ISplSwTarget splSwTarget);
    }
}
