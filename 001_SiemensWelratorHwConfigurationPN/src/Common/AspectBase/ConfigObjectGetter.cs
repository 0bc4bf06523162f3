/*
 * Resolves the config object of a core object through the GetConfigObject extension, and throws an
 * ArgumentNullException on null input instead of passing it on.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase
{
    internal class ConfigObjectGetter : IConfigObjectGetter
    {
        public IConfigBase GetConfigObject(ICoreObject coreObject)
        {
            if (coreObject is null)
            {
                throw new System.ArgumentNullException("coreObject");
            }
            return coreObject.GetConfigObject();
        }
    }
}
