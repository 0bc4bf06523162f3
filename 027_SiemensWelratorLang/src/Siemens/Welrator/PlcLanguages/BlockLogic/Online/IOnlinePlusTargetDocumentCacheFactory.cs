/*
 * Declares a factory that creates the document cache for one online target core object.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    internal interface IOnlinePlusTargetDocumentCacheFactory
    {
        IOnlinePlusTargetDocumentCache Create(ICoreObject onlineTargetCoreObj);
    }
}
