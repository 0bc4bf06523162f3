using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The feature interface to get the version of the data model for which the project compatibility upgrade was created
    /// </summary>
    public interface IProjectCompatibilityFeatureSet : IFeatureSet
    {
        /// <summary>
        /// The version of the data model for which this project compatibility upgrade was created.
        /// </summary>
        Version ProjectVersion();
    }
}
