using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Common.Attributes;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Specifies information about the valid range of external event. 
    /// </summary>
    [Obsolete("Will be dropped in V17")]
    public interface IRangeCheck
    {
        /// <summary>
        /// Gets the attribute with the given name out of an instance of an obInstance.
        /// </summary>
        /// <param name="obInstance">The ob instance.</param>
        /// <param name="name">The name.</param>
        /// <param name="obAttribute">When this method returns, contains the obAttribute associated with the specified key, if the
        /// key is found; otherwise, the default value for the type of the obAttribute parameter. This parameter is
        /// passed uninitialized.</param>
        /// <returns>This method returns true, if the attribute could be determined, otherwise false.</returns>
        [Obsolete("Please replace by IPlusCodeBlock.OBData.OBType.OBAttributes.FirstOrDefault(_ => _.name == name")]
        bool GetOBAttribute(ICoreObject obInstance, string name, out OBAttribute obAttribute);
    }
}
