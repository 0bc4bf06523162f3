namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.MonitoringStructures
{
  using Siemens.Welrator.PlcLanguages.PLInterface;

  /// <summary>
  /// The editor's handle on the monitoring structures tool window: hands it the language services
  /// of the block being monitored.
  /// </summary>
  public interface IMonitoringStructureProxy
  {
    ILanguageServiceProvider LanguageServiceProvider { get; set; }
  }
}
