/*
 * Declares a factory whose single method returns an IOBExportImport.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public interface IOBExportImportFactory
  {
    IOBExportImport CreateOBExportImport();
  }
}
