namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.MonitoringStructures
{
  using Siemens.Welrator.PlcLanguages.PLInterface;

  /// <summary>
  /// The editor's handle on the monitoring structures tool window: hands it the language services
  /// of the block being monitored. It is the debug block the online manager fills with the monitored values.
  /// </summary>
  public interface IMonitoringStructureProxy : Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugBlock
  {
    ILanguageServiceProvider LanguageServiceProvider { get; set; }
  }
}
