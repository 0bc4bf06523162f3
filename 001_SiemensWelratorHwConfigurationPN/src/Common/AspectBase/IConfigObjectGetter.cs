/*
 * Declares the mapping from an ICoreObject to the IConfigBase that represents it.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase
{
    internal interface IConfigObjectGetter
    {
        IConfigBase GetConfigObject(ICoreObject coreObject);
    }
}
