/*
 * Resolves an ICoreObject to the IConfigBase configuration object behind it.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
    internal interface ICoreObjectExtensionsWrapper
    {
        IConfigBase GetConfigObject(ICoreObject coreObject);
    }
}
