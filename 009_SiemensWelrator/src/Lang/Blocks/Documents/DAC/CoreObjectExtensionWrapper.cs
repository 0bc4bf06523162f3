/*
 * Adapter that answers name, fail-safe UDT, folder path and block interface queries for a
 * business-logic object by working on its CoreObject. The folder path is built by walking up
 * parent objects until one is named "ControllerDataTypeFolder".
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.Lang.Blocks.Documents.DAC
{
    internal class CoreObjectExtensionWrapper : DACPrivate.ICoreObjectExtensionWrapper
    {
        public string GetName(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject businessLogicObject)
        {
            return businessLogicObject.CoreObject.GetName();
        }

        public bool IsFailSafeUDT(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject businessLogicObject)
        {
            return Welrator.PlcLanguages.BlockLogic.InternalUtilities.IsFailSafeUDT(businessLogicObject.CoreObject);
        }

        public string GetFolderPath(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject businessLogicObject)
        {
            return AppendFolderPath(businessLogicObject.CoreObject);
        }

        public Siemens.Welrator.Lang.PLInternal.BlockInterface.IBLBlockInterfaceInternal GetBlockInterfaceInternal(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject businessLogicObject)
        {
            return Welrator.PlcLanguages.BlockLogic.BlockUtil.GetBusinessLogicBlockInterfacePlus(businessLogicObject.CoreObject);
        }

        private string AppendFolderPath(ICoreObject coreObject)
        {
            var parentFolder = coreObject.GetParent();
            var name = parentFolder.GetName();
            if (name.Equals("ControllerDataTypeFolder"))
            {
                return string.Empty;
            }

            // Recursion yields paths with a leading slash. Example: type in folder A, in B, in
            // ControllerDataTypeFolder gives "/B", then "/B/A". Names are Regex-escaped, so "My.T"
            // becomes "My\.T", and "/" becomes "\/".
            return string.Join("/", AppendFolderPath(parentFolder), System.Text.RegularExpressions.Regex.Escape(name).Replace("/", "\\/"));
        }
    }
}
