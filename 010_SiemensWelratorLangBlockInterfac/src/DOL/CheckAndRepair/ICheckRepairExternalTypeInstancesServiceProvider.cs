/*
 * Supplies the external type instance check with two wrappers and a test whether a root part and a
 * PLC object are the same block.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{
    internal interface ICheckRepairExternalTypeInstancesServiceProvider
    {
        ICoreObjectExtensionWrapper CoreObjectExtensionWrapper { get; }
        IInterfaceObjectWrapper InterfaceObjectWrapper { get; }

        bool IsSameBlock(ICoreObject rootPart, IIECPLObject iecplObject);
    }
}
