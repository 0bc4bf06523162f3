/*
 * Declares a wrapper that, given a business logic object, returns its name, its folder path and
 * its internal block interface, and tells whether it is a fail-safe UDT.
 */
namespace Siemens.Welrator.Lang.Blocks.Documents.DACPrivate
{
   public interface ICoreObjectExtensionWrapper
   {
      string GetName(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject businessLogicObject);
      bool IsFailSafeUDT(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject businessLogicObject);
      string GetFolderPath(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject businessLogicObject);
      Siemens.Welrator.Lang.PLInternal.BlockInterface.IBLBlockInterfaceInternal GetBlockInterfaceInternal(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject businessLogicObject);
   }
}
