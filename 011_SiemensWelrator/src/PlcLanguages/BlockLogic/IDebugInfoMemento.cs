/*
 * Holds debug info as a settable XML blob. IDebugInfoFactoryCreator takes this memento to get its
 * debug info string, test for an external header or fetch an external buffer.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Extension;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Extension.Serializer.IpiClient;
using Siemens.Welrator.PlcLanguages.TisServer;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface IDebugInfoMemento
    {
        CoreXmlBlob DebugInfo { get; set; }
    }
}
